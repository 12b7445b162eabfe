/*
 * Pins the CQL text helpers with exact examples. It checks the tokenizer's token kinds and
 * positions, the system-type splitter, identifier and string quoting, identifier normalisation,
 * and OptionMap's parsing, JSON-like output, error messages and lock. Because each check compares
 * whole strings, any change in spacing or quote style in these helpers makes a test fail.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using ALRATO.CassanrdraUtils;
using ALRATO.Utils.SimpleTokinizer;
using Xunit;

namespace CoreTests;

public class CqlTests
{
	[Fact]
	public void CqlTokenizerSplitsScriptInOrder()
	{
		// 'x''y' comes back as two single-quoted tokens rather than one token with an escaped
		// quote, and -1.5 is a single Number token.
		var tokenizer = CqlTokenizer.CreateTokenizer("SELECT \"Col\" FROM ks.t WHERE a = 'x''y' -- c\n  /* m */ $$ -1.5; //e", true);
		var tokens = new List<Token>();
		for (var t = tokenizer.NextToken(); t != null; t = tokenizer.NextToken())
			tokens.Add(t);
		// Each token is printed as its class name without "Token", then a colon, then its text.
		Assert.Equal("Word:SELECT DoubleQuotedString:\"Col\" Word:FROM Word:ks Dot:. Word:t Word:WHERE Word:a Unknown:= "
			+ "SingleQuotedString:'x' SingleQuotedString:'y' SingleLineSqlComment:-- c MultiLineCppComment:/* m */ CodeBlock:$$ "
			+ "Number:-1.5 Semicolon:; SingleLineCppComment://e",
			string.Join(" ", tokens.Select(t => t.GetType().Name.Replace("Token", "") + ":" + t.Text)));
		var comment = tokens.Single(t => t is MultiLineCppCommentToken);
		Assert.Equal((2, 3), (comment.Position.Line, comment.Position.Column));
	}

	[Fact]
	public void SystemTypeTokenizerSplitsAtBracketsColonsAndCommas()
	{
		// Dots and spaces stay inside a token. Only brackets, colons and commas split the text,
		// and each of them becomes a token of its own.
		var tokenizer = new SystemTypeTokenizer("MapType(a.UTF8Type,61:b Int32Type)");
		var texts = new List<string>();
		for (var t = tokenizer.NextToken(); t != null; t = tokenizer.NextToken())
			texts.Add(t);
		Assert.Equal(new[] { "MapType", "(", "a.UTF8Type", ",", "61", ":", "b Int32Type", ")" }, texts);
		// After the last token, Position.Column is 34, the length of the input.
		Assert.Equal(34, tokenizer.Position.Column);
		Assert.Null(tokenizer.NextToken());
	}

	/// <summary>
	/// Lower-case names of letters, digits and underscores stay bare. Upper case, a keyword, a
	/// leading digit or any other character forces double quotes, with inner quotes doubled. An
	/// empty name stays empty.
	/// </summary>
	[Theory]
	[InlineData("user_id", "user_id")]
	[InlineData("myTable", "\"myTable\"")]
	[InlineData("select", "\"select\"")]
	[InlineData("1abc", "\"1abc\"")]
	[InlineData("a-b", "\"a-b\"")]
	[InlineData("a\"b", "\"a\"\"b\"")]
	[InlineData("", "")]
	public void QuoteIdentIfNeeded(string name, string expected)
	{
		Assert.Equal(expected, CassandraUtil.QuoteIdentIfNeeded(name));
	}

	[Fact]
	public void QuotingRules()
	{
		// The two-part form quotes each part on its own and joins the parts with a dot.
		Assert.Equal("\"Ks\".t", CassandraUtil.QuoteIdentIfNeeded("Ks", "t"));
		Assert.Equal("\"a\".\"b\"\"c\"", CassandraUtil.QuoteIdent("a", "b\"c"));
		Assert.Equal("'it''s'", CassandraUtil.QuoteString("it's"));
		// Text that already starts and ends with the quote is left as it is. A lone quote
		// character does not count as quoted, so it is wrapped and doubled, giving four quotes.
		Assert.Equal("\"x\"", CassandraUtil.QuoteIdentIfUnquoted("\"x\""));
		Assert.Equal("\"\"\"\"", CassandraUtil.QuoteIdentIfUnquoted("\""));
		Assert.Equal("'x'", CassandraUtil.QuoteStringIfUnquoted("'x'"));
		Assert.Equal("'x'", CassandraUtil.QuoteStringIfUnquoted("x"));
		Assert.Equal("$$a$$", CassandraUtil.DollarQuoteString("a"));
		Assert.Equal("$$a$$", CassandraUtil.DollarQuoteString("$$a$$"));
		// Keys and values are single-quoted with inner quotes doubled, written without spaces and
		// in the dictionary's order.
		Assert.Equal("{'a':'1','b''':'2'}", CassandraUtil.DictionaryToString(new SortedDictionary<string, string> { { "a", "1" }, { "b'", "2" } }));
	}

	[Theory]
	[InlineData("MyTable", "mytable")]
	[InlineData("\"MyTable\"", "MyTable")]
	public void NormalizeIdent(string ident, string expected)
	{
		// Unquoted identifiers fold to lower case; quoted ones keep their case and lose the
		// quotes.
		Assert.Equal(expected, CassandraUtil.NormalizeIdent(ident));
	}

	[Fact]
	public void OptionMapParsesAndWritesJson()
	{
		// Keys and values may be single-quoted, double-quoted or bare, with spaces and newlines
		// around them. GetKey and GetValue return quoted items single-quoted and bare items bare.
		var map = OptionMap.Parse(" { 'class' : 'SimpleStrategy',\n replication_factor : 3, \"dc-1\" : \"x\" } ");
		Assert.Equal(new[] { "'class'", "replication_factor", "'dc-1'" }, Enumerable.Range(0, map.Count).Select(map.GetKey));
		Assert.Equal(new[] { "'SimpleStrategy'", "3", "'x'" }, Enumerable.Range(0, map.Count).Select(map.GetValue));
		// ToJson quotes every key and value, 3 included. The multi-line form (true, 3) starts each
		// later entry on a new line indented by three spaces.
		Assert.Equal("{'class':'SimpleStrategy', 'replication_factor':'3', 'dc-1':'x'}", map.ToJson(false));
		Assert.Equal("{'class':'SimpleStrategy'," + Environment.NewLine + "   'replication_factor':'3'," + Environment.NewLine + "   'dc-1':'x'}", map.ToJson(true, 3));
		// Blank text parses to an empty map, written as { }.
		Assert.Equal("{ }", OptionMap.Parse("  ").ToJson());
		Assert.Equal("{'a':'it''s', 'b''c':'d'}", OptionMap.Parse("{a:\"it's\", \"b'c\":d}").ToJson(false));
		Assert.Equal(new OptionMap("a", "1"), OptionMap.Parse("{a:1}"));
		// Equality depends on the order of entries, not only on their contents.
		Assert.NotEqual(OptionMap.Parse("{b:2, a:1}"), OptionMap.Parse("{a:1, b:2}"));
	}

	[Theory]
	[InlineData("a", "'{' character expected.")]
	[InlineData("{a:1", "'}' character expected.")]
	[InlineData("{:1}", "Key expected. Line:1, position:2")]
	[InlineData("{a}", "':' expected.")]
	[InlineData("{a 1}", "':' expected. Line:1, position:4")]
	[InlineData("{a:}", "Value expected.")]
	[InlineData("{a::}", "Value expected. Line:1, position:4")]
	[InlineData("{a:1 b:2}", "Comma ',' expected. Line:1, position:6")]
	[InlineData("{a:1,}", "Key expected.")]
	public void OptionMapParseErrors(string text, string message)
	{
		// A message names the missing piece. When a wrong token is found, it adds that token's
		// line and position, both counting from 1; in {a 1} the 1 is the fourth character. At the
		// end of the text no position is given.
		Assert.Equal(message, Assert.Throws<StringMapParseException>(() => OptionMap.Parse(text)).Message);
	}

	[Fact]
	public void OptionMapRejectsDuplicatesAndLockedChanges()
	{
		// A duplicate key throws a plain Exception, not a StringMapParseException.
		Assert.Equal("'a' key already exists.", Assert.Throws<Exception>(() => OptionMap.Parse("{a:1, a:2}")).Message);
		var map = OptionMap.Parse("{a:1}");
		// The indexer replaces the value of an existing key and appends a missing key at the end.
		map["a"] = "2";
		map["b"] = "3";
		Assert.Equal("{'a':'2', 'b':'3'}", map.ToJson(false));
		Assert.Throws<OptionMapLockedException>(() => OptionMap.Empty["a"] = "1");
		// The lock carries over to a clone of OptionMap.Empty.
		Assert.Throws<OptionMapLockedException>(() => ((OptionMap)OptionMap.Empty.Clone()).Add("a", "1"));
		Assert.Throws<OptionMapLockedException>(() => OptionMap.Empty.Clear());
	}
}
