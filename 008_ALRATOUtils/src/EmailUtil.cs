using System.Diagnostics;

namespace ALRATO.Utils;

public static class EmailUtil
{
	public static void CreateEmail(string address, string subject, string body)
	{
		string bodyAdj = body.Replace("\r\n", "%0D%0A").Replace("\r", "%0D%0A").Replace("\n", "%0D%0A").Replace("\"", "");
		System.Diagnostics.Process.Start("mailto:" + address + "?subject=" + subject + "&body=" + bodyAdj);
	}
}
