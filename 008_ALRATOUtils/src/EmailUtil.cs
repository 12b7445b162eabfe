/*
 * Opens the default mail handler through the shell with a mailto link. Subject and body are
 * percent-encoded, body quotes are dropped, and each line break becomes an encoded CRLF.
 */
using System;
using System.Diagnostics;

namespace ALRATO.Utils;

public static class EmailUtil
{
	public static void CreateEmail(string address, string subject, string body)
	{
		string bodyAdj = Uri.EscapeDataString(body.Replace("\r\n", "\n").Replace("\r", "\n").Replace("\"", "")).Replace("%0A", "%0D%0A");
		System.Diagnostics.Process.Start(new ProcessStartInfo("mailto:" + address + "?subject=" + Uri.EscapeDataString(subject) + "&body=" + bodyAdj) { UseShellExecute = true });
	}
}
