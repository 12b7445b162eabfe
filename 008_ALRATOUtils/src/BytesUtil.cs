/*
 * Converts between byte arrays and 0x-prefixed hex text, parses single hex digits, and compares
 * byte arrays element by element. StringToBytes calls HexCharToValue for each digit and passes the
 * digit's string index, so a bad character raises DataConversionException naming its position.
 */
using System;
using System.Text;

namespace ALRATO.Utils;

public static class BytesUtil
{
	/// <summary>
	/// Writes two uppercase hex digits per byte after the prefix, e.g. {0x0A, 0xFF} gives "0x0AFF";
	/// an empty array gives just "0x".
	/// </summary>
	public static string BytesToString(byte[] bytes)
	{
	    StringBuilder result = new StringBuilder();
	    result.Append("0x");
	    foreach (byte b in bytes)
	    {
	        result.Append(b.ToString("X2"));
	    }
        
	    return result.ToString();	    
	}
    
	public static byte[] StringToBytes(string str)
	{
        int hi = 0;
        // Only a lowercase "0x" prefix is skipped; the remaining digit count must be even.
        if (str.StartsWith("0x")) hi = 2;            
        if ((str.Length - hi) % 2 == 1) throw new DataConversionException("The hex string cannot have an odd number of digits.");

        var arr = new byte[(str.Length - hi) >> 1];
        int x = 0;

        // The index advances twice per pass, reading the high nibble and then the low nibble, e.g.
        // "0x1F" gives (1 << 4) + 15 = 31.
        for (; hi < str.Length; hi++)
        {
            arr[x] = (byte)(BytesUtil.HexCharToValue(str[hi], hi) << 4);
            hi++;
            arr[x] += (byte)BytesUtil.HexCharToValue(str[hi], hi);
            x++;
        }

        return arr;
    }
    
    public static int HexCharToValue(char hex, int index = -1)
    {
        int val = (int)hex;
        if (val < (int)'0' || val > (int)'9')
        {
            if (val < (int)'A' || val > (int)'F')
            {
                if (val < (int)'a' || val > (int)'f')
                {
                    throw new DataConversionException(index != -1
                        ? string.Format("Unexpected character '{0}' at index {1}.", hex, index)
                        : string.Format("Unexpected character '{0}'.", hex));
                }
            }
        }

        // Subtracts '0' (48) for digits, '7' (55) for 'A'..'F' so 'A' maps to 10, and 'W' (87) for
        // 'a'..'f' so 'a' also maps to 10.
        return val - (val < (int)':' ? (int)'0' : (val < (int)'a' ? (int)'7' : (int)'W'));
    }

    /// <summary>
    /// Different lengths return false at once; two empty arrays compare equal, and a null argument
    /// throws NullReferenceException.
    /// </summary>
    public static bool AreEqual(byte[] array1, byte[] array2)
    {
        if (array1.Length != array2.Length) return false;
        for (int i = 0; i < array1.Length; i++)
        {
            if (array1[i] != array2[i])
                return false;
        }
        return true;
    }
}
