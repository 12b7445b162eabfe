/*
 * Turns on 100-continue and allows TLS 1.0, 1.1 and 1.2 for the whole process; a
 * NotSupportedException from setting the protocols is swallowed.
 */
using System.Net;

namespace ALRATO.Utils;

public static class SSLUtil
{
	public static void EnableAnySSL()
	{
		ServicePointManager.Expect100Continue = true;
		try
		{
			ServicePointManager.SecurityProtocol =
				SecurityProtocolType.Tls |
				SecurityProtocolType.Tls11 |
				SecurityProtocolType.Tls12;
		}
		catch (System.NotSupportedException)
		{
		}
	}
}
