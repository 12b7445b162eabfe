/*
 * Keeps an ordered list of string key/value pairs in two parallel lists that always change
 * together, so index i of each holds one pair. Add rejects duplicate keys and the indexer
 * overwrites in place, so keys stay unique; lookups are a linear, case-sensitive search. A map
 * created locked rejects every mutation; Empty is such a map, and copies of it stay locked. Parse
 * reads brace-delimited text of key:value pairs into a new map, and ToJson writes pairs back out
 * in the same order.
 */
using System;
using System.Collections.Generic;
using System.Text;
using ALRATO.Utils;
using ALRATO.Utils.SimpleTokinizer;

namespace ALRATO.CassanrdraUtils
{
public class OptionMap : ICloneable
{
	/// <summary>
	/// Shared read-only instance: it is locked, so Add, AddRange, Clear and the indexer setter all
	/// throw OptionMapLockedException on it.
	/// </summary>
	public static OptionMap Empty { get; }             = new OptionMap(locked: true);
	public              int Count => mKeys.Count;

	public OptionMap() : this(locked: false) {}
	public OptionMap(string key, string value) : this(locked: false)
	{
		Add(key, value);
	}
	/// <summary>
	/// Both lists are copied, so later changes to either map don't reach the other; the lock flag
	/// is copied too, so cloning Empty yields another locked map.
	/// </summary>
	public OptionMap(OptionMap other)
	{
		mKeys  = new List<string>(other.mKeys);
		mValues = new List<string>(other.mValues);
		mLocked = other.mLocked;
	}
	/// <summary>
	/// Pairs arrive in the dictionary's sorted key order, which becomes the map's order; the keys
	/// are already unique, so Add's duplicate check is skipped.
	/// </summary>
	public OptionMap(SortedDictionary<string, string> value) : this(locked: false)
	{
		foreach (KeyValuePair<string, string> entry in value)
		{
			mKeys.Add(entry.Key);
			mValues.Add(entry.Value);
		}
	}
	private OptionMap(bool locked)
	{
		mLocked = locked;
		mKeys   = new List<string>();
		mValues = new List<string>();
	}

	public object Clone()
	{
		return new OptionMap(this);
	}

	/// <summary>
	/// Throws on a duplicate key instead of overwriting; the indexer setter is the way to replace a
	/// value. Keys match through List.IndexOf, so the comparison is exact and case-sensitive.
	/// </summary>
	public void Add(string key, string value)
	{
		if (mLocked)
			throw new OptionMapLockedException();
		if (IndexOfKey(key) != -1)
			throw new Exception(string.Format("'{0}' key already exists.", key));
		mKeys.Add(key);
		mValues.Add(value);
	}
	/// <summary>
	/// Pairs go through Add one at a time, so if a key repeats, the pairs before it have already
	/// been added when the exception is thrown.
	/// </summary>
	public void AddRange(OptionMap map)
	{
		if (mLocked)
			throw new OptionMapLockedException();
		for (int i = 0; i < map.Count; i++)
			Add(map.GetKey(i), map.GetValue(i));
	}

	/// <summary>
	/// The getter returns null for a missing key, just as it does for a key stored with a null
	/// value. The setter overwrites an existing key in place, keeping its position, or appends a
	/// new pair at the end.
	/// </summary>
	public string this[string key]
	{
		get
		{
			int i = IndexOfKey(key);
			return i == -1 ? null : mValues[i];
		}
		set
		{
			if (mLocked)
				throw new OptionMapLockedException();
			int i = IndexOfKey(key);
			if (i != -1)
			{
				mValues[i] = value;
				return;
			}
			mKeys.Add(key);
			mValues.Add(value);
		}
	}

	/// <summary>
	/// Index-based access for walking pairs in insertion order; an index outside 0..Count-1 throws
	/// from the underlying list.
	/// </summary>
	public string GetKey(int index)
	{
		return mKeys[index];
	}
	public string GetValue(int index)
	{
		return mValues[index];
	}

	public void Clear()
	{
		if (mLocked)
			throw new OptionMapLockedException();
		mKeys.Clear();
		mValues.Clear();
	}

	private int IndexOfKey(string key)
	{
		return mKeys.IndexOf(key);
	}

	/// <summary>
	/// Keys and values are compared as two separate lists through ListUtil.ListsAreEqual; the lock
	/// flag takes no part in the comparison.
	/// </summary>
	public bool IsEqual(OptionMap other)
	{
		return ListUtil.ListsAreEqual(mKeys, other.mKeys) && ListUtil.ListsAreEqual(mValues, other.mValues);
	}

	/// <summary>
	/// Each key and value passes through CassandraUtil.QuoteStringIfUnquoted. Pairs are joined by a
	/// comma plus either a newline and secondLineIndent spaces or a single space, then wrapped in
	/// braces, so the first pair sits right after the opening brace. An empty map gives "{ }", with
	/// a space.
	/// </summary>
	public string ToJson(bool prettyFormat = true, int secondLineIndent = 2)
	{
		if (Count == 0)
			return "{ }";
		var str = new StringBuilder();
		for (int i = 0; i < mKeys.Count; i++)
		{
			if (i != 0)
			{
				if (prettyFormat)
					str.Append("," + Environment.NewLine + new string(' ', secondLineIndent));
				else
					str.Append(", ");
			}
			str.Append(CassandraUtil.QuoteStringIfUnquoted(mKeys[i]));
			str.Append(":");
			str.Append(CassandraUtil.QuoteStringIfUnquoted(mValues[i]));
		}
		return string.Format("{{{0}}}", str);
	}

	/// <summary>
	/// Null or non-OptionMap arguments are unequal; anything else is decided by IsEqual.
	/// </summary>
	public override bool Equals(object obj)
	{
		var other = obj as OptionMap;
		return other != null && IsEqual(other);
	}

	/// <summary>
	/// Parses text such as {a: 1, b: 'x'} into a new unlocked map in pair order; input that yields
	/// no tokens gives an empty map.
	/// </summary>
	public static OptionMap Parse(string str)
	{
		var result = new OptionMap();

		// Spaces and line ends are dropped, so only structural tokens remain.
		var tokens = new List<Token>(gParser.GetTokens(str, ignoreSpaceAndEolTokens: true));
		if (tokens.Count == 0)
			return result;

		if (tokens[0].GetType() != typeof(CurlyBracketLeftToken))
			throw new StringMapParseException("'{' character expected.");
		if (tokens[tokens.Count-1].GetType() != typeof(CurlyBracketRightToken))
			throw new StringMapParseException("'}' character expected.");
		// Removing the closing brace makes the end of the list mark the end of the map, and
		// starting at index 1 skips the opening brace. Example: "{}" leaves just the opening
		// brace, the loop never runs, and the result is empty.
		tokens.RemoveAt(tokens.Count-1);

		int pos = 1;
		while (pos < tokens.Count)
		{
			string key;
			// Single-quoted strings and identifiers keep their token text as written, while a
			// double-quoted string's Value is re-quoted with CassandraUtil.QuoteString.
			if (tokens[pos].GetType() == typeof(SingleQuotedStringToken))
				key = tokens[pos].Text;
			else if (tokens[pos].GetType() == typeof(DoubleQuotedStringToken))
				key = CassandraUtil.QuoteString(((DoubleQuotedStringToken)tokens[pos]).Value);
			else if (tokens[pos].GetType() == typeof(IdentToken))
				key = tokens[pos].Text;
			else
				throw new StringMapParseException("Key expected.", tokens[pos].Position);
			pos++;
			if (pos >= tokens.Count)
				throw new StringMapParseException("':' expected.");
			if (tokens[pos].GetType() != typeof(ColonToken))
				throw new StringMapParseException("':' expected.", tokens[pos].Position);

			pos++;
			if (pos >= tokens.Count)
				throw new StringMapParseException("Value expected.");
			string value;
			// Values accept the same forms as keys, plus numbers, which keep their token text.
			if (tokens[pos].GetType() == typeof(SingleQuotedStringToken))
				value = tokens[pos].Text;
			else if (tokens[pos].GetType() == typeof(DoubleQuotedStringToken))
				value = CassandraUtil.QuoteString(((DoubleQuotedStringToken)tokens[pos]).Value);
			else if (tokens[pos].GetType() == typeof(IdentToken) || tokens[pos].GetType() == typeof(NumberToken))
				value = tokens[pos].Text;
			else
				throw new StringMapParseException("Value expected.", tokens[pos].Position);
			pos++;
			// The last pair needs no trailing comma; the loop ends because pos now equals Count.
			if (pos == tokens.Count)
			{
				result.Add(key, value);
				continue;
			}
			// A comma must be followed by another key. Example: {a:1,} leaves tokens {, a, :, 1,
			// comma; pos reaches 5 after the comma and "Key expected." is thrown.
			if (tokens[pos].GetType() == typeof(CommaToken))
			{
				// A key repeated in the text makes Add throw a plain Exception, not
				// StringMapParseException.
				result.Add(key, value);
				pos++;
				if (pos >= tokens.Count)
					throw new StringMapParseException("Key expected.");
				continue;
			}
			throw new StringMapParseException("Comma ',' expected.", tokens[pos].Position);
		}
		return result;
	}

	/// <summary>
	/// Set only by constructors; only Empty is created locked, and copies of a locked map inherit
	/// the flag.
	/// </summary>
	private readonly bool      mLocked;
	/// <summary>
	/// Parallel to mValues: every mutator changes both lists together, so their lengths always
	/// match.
	/// </summary>
	private readonly List<string> mKeys;
	private readonly List<string> mValues;

	/// <summary>
	/// Shared tokenizer used by Parse, recognising braces, quoted strings, colons, commas, numbers
	/// and identifiers.
	/// </summary>
	private static Tokenizer gParser = new Tokenizer(new TokenConstructor[]
	{
		new CurlyBracketLeftTokenConstructor(),
		new CurlyBracketRightTokenConstructor(),
		new SingleQuotedStringTokenConstructor(),
		new DoubleQuotedStringTokenConstructor(),
		new ColonTokenConstructor(),
		new CommaTokenConstructor(),
		new NumberTokenConstructor(),
		new IdentTokenConstructor()
	});
}

//--------------------------------------------------------------------------------------------------

public class OptionMapLockedException : Exception
{
	public OptionMapLockedException() : base("OptionMap class is locked.")
	{
	}
}

//--------------------------------------------------------------------------------------------------

public class StringMapParseException : Exception
{
	internal StringMapParseException(string message) : base(message)
	{
	}

	/// <summary>
	/// Appends the failing token's line and column to the message.
	/// </summary>
	internal StringMapParseException(string message, TokenPosition position) : base(message + string.Format(" Line:{0}, position:{1}", position.Line, position.Column))
	{
	}
}
}
