/*
 * Wraps a name in backticks, doubling any backticks inside it.
 */
namespace ALRATO.Utils;

public static class MySqlUtil
{
	public static string QuoteIdent(string name)
	{
		return StringUtil.QuoteString(name, '`');
	}
}
