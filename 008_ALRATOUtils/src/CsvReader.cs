/*
 * Reads delimited text one record at a time, splitting on ColDelimiter outside quoted fields and
 * joining physical lines while a quoted field is still open. Each field goes through
 * StringUtil.DequoteString, which strips the outer quotes and collapses doubled ones.
 * CurrentRowIndex counts the physical lines consumed, starting at -1.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

namespace ALRATO.Utils;

public class CsvReader
{
	private readonly StreamReader mStreamReader;
	
	public CsvReader(Stream stream, Encoding encoding)
	{
		if (stream == null) throw new ArgumentNullException(nameof(stream));
		if (encoding == null) throw new ArgumentNullException(nameof(encoding));
		
		ColDelimiter = ',';
		QuoteChar = '"'; 
		mStreamReader = new StreamReader(stream, encoding);
		CurrentRowIndex = -1;
	}

	/// <summary>
	/// Returns null at end of stream; an empty line gives an empty list, because the loop body
	/// never runs.
	/// </summary>
	public List<string> ReadRow()
	{
		string line = mStreamReader.ReadLine();
		if (line == null) return null;
		
		StringBuilder stringBuilder = new StringBuilder(line);
		CurrentRowIndex++; 
		
		List<string> result = new List<string>();
		
		bool nextColumn = true;
		bool quote = false;
		int startIndex = 0;

		for (int i = 0; i < stringBuilder.Length; i++)
		{
			char ch = stringBuilder[i];
			if (nextColumn)
			{
				// Only a field's first character decides whether the field is quoted; a quote
				// later in the field is plain text.
				quote = ch == QuoteChar;
				nextColumn = false;
			}
			else if (quote && ch == QuoteChar)
			{
				// A doubled quote inside a quoted field is an escaped quote: skip the second one
				// and stay quoted.
				if (i + 1 < stringBuilder.Length && stringBuilder[i + 1] == QuoteChar)
				{
					i++; 
				}
				else
				{
					quote = false;
				}
			}
			
			if (!quote && ch == ColDelimiter)
			{
				string word = StringUtil.DequoteString(stringBuilder.ToString(startIndex, i - startIndex), QuoteChar);
				result.Add(word);
				nextColumn = true;
				startIndex = i + 1;
			}
			
			// On the last character, an open quote pulls in the next line joined by "\n", which
			// extends the loop bound. Otherwise the rest becomes the final field, so "a,b," gives
			// three fields, the last one empty.
			if (i == stringBuilder.Length - 1)
			{
				bool endReading = true;
				if (quote)
				{
					string nextLine = mStreamReader.ReadLine();
					if (nextLine != null)
					{
						CurrentRowIndex++;
						stringBuilder.Append("\n");
						stringBuilder.Append(nextLine);
						endReading = false;
					}
				}

				if (endReading)
				{
					string word = stringBuilder.ToString(startIndex, stringBuilder.Length - startIndex);
					result.Add(StringUtil.DequoteString(word, QuoteChar));
				}
			}
		}

		return result;
	}

	public void Close()
	{
		mStreamReader.Close();
	}

	public char ColDelimiter { get; set; }
	
	public char QuoteChar { get; set; }

	public int CurrentRowIndex { get; private set; }
}
