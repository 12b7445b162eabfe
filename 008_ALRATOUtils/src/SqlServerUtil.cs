/*
 * Brackets SQL Server identifiers, doubling any closing bracket inside them. A name is split at
 * its first dot into schema and name, so "dbo.my]t" gives "[dbo].[my]]t]". Instance lookup returns
 * an empty list.
 */
using System;
using System.Collections.Generic;

namespace ALRATO.Utils;

public static class SqlServerUtil
{
	public static IEnumerable<string> GetInstances()
	{
		return Array.Empty<string>();
	}
	
	public static string QuoteFullName(string fullName)
	{
		int pos = fullName.IndexOf(".", StringComparison.Ordinal);
		if (pos != -1)
		{
			string schema = fullName.Substring(0, pos);
			string name = fullName.Substring(pos + 1);
			return QuoteIdent(schema) + "." + QuoteIdent(name);
		}
		else
		{
			return QuoteIdent(fullName);
		}

	}
	
	public static string QuoteIdent(string name)
	{
		return "[" + name?.Replace("]", "]]") + "]";
	}
}
