/*
 * Static helpers for building CQL text: quoting and dequoting identifiers and string literals,
 * trimming names to a 48-character limit, writing a string dictionary as a map literal, spotting
 * system keyspaces and parsing version strings. Identifier quoting checks the reserved keyword
 * list at the end of the class to decide whether a bare name would be read differently.
 * NormalizeIdent relies on the dequote helpers and folds case only for names that were not quoted.
 * The class keeps no state beyond constants and the keyword lookup.
 */
using Cassandra.Geometry;
using ALRATO.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Globalization;
using System.Linq;
using System.Text;
using System.Text.RegularExpressions;

namespace ALRATO.CassanrdraUtils {
    public class CassandraUtil {
        /// <summary>
        /// The length limit shared by GetLegalTableName and GetLegalFieldName.
        /// </summary>
        public const int MaxFieldNameLen = 48;

        /// <summary>
        /// The Unix epoch in UTC, so wrapping this in a DateTimeOffset gives offset zero.
        /// </summary>
        public static DateTime EpochStartDate = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc);
        public static string EndStatement => ";";
        
        public static string SystemVirtualSchema = "system_virtual_schema";
        public static string SystemVirtualViews = "system_views";

        /// <summary>
        /// A quote character to quote string values
        /// </summary>
        public const char StrQuoteChar = '\'';
        /// <summary>
        /// A quote character to quote quoted identifiers
        /// </summary>
        public const char IdentQuoteChar = '"';

        public const int DefaultPort = 9042;
        public const string DefaultHost = "localhost";

        private const string DollarQuoteStr = "$$";

        /// <summary>
        /// Returns the name bare when CQL would read it unchanged, and otherwise wraps it in double
        /// quotes. Quoting is triggered by any upper-case letter (unquoted identifiers are folded
        /// to lower case), a reserved keyword, a leading digit, or any character outside ASCII
        /// letters, digits and underscore. Examples: col_1 stays col_1, user becomes "user", MyCol
        /// becomes "MyCol". An empty name returns an empty string, not a pair of quotes.
        /// </summary>
        public static string QuoteIdentIfNeeded(string name) {
            if(name.Length == 0) {
                return string.Empty;
            }

            StringBuilder sb = new StringBuilder();
            bool shouldQuote = name.ToLowerInvariant() != name
                || gReservedKeywords.ContainsKey(name.ToLowerInvariant())
                || char.IsNumber(name[0]);  // many identifier starts with numbers in CQL

            foreach(char c in name) {
                if(!shouldQuote && !IsAllowedNameChar(c)) {
                    shouldQuote = true;
                }

                sb.Append(c);
                // An embedded double quote is doubled, so a"b becomes "a""b". The quote character
                // itself fails IsAllowedNameChar, which turns quoting on before the character is
                // appended.
                if(c == IdentQuoteChar) {
                    sb.Append(c);
                }
            }

            return shouldQuote ? IdentQuoteChar + sb.ToString() + IdentQuoteChar : sb.ToString();
        }

        /// <summary>
        /// Each part is quoted on its own, so ks and Tbl give ks."Tbl".
        /// </summary>
        public static string QuoteIdentIfNeeded(string part1, string part2) {
            return QuoteIdentIfNeeded(part1) + "." + QuoteIdentIfNeeded(part2);
        }

        /// <summary>
        /// If dequoting leaves the text unchanged, it is taken as unquoted and lowercased, as CQL
        /// does. A quoted identifier keeps the case of its inner text, so MyTab gives mytab while
        /// "MyTab" gives MyTab.
        /// </summary>
        public static string NormalizeIdent(string ident) {
            string uqIdent = DequoteIdent(ident);
            return uqIdent == ident ? uqIdent.ToLowerInvariant() : uqIdent;
        }

        /// <summary>
        /// Always quotes, even names that QuoteIdentIfNeeded would leave bare, and doubles any
        /// embedded double quotes.
        /// </summary>
        public static string QuoteIdent(string name) {
            return QuoteString(name, IdentQuoteChar);
        }

        public static string QuoteIdent(string part1, string part2) {
            return QuoteIdent(part1) + "." + QuoteIdent(part2);
        }

        /// <summary>
        /// Only the first and last characters are checked. A string that already starts and ends
        /// with a double quote is returned unchanged, even if inner quotes are not doubled. Shorter
        /// strings, including a lone quote, get quoted.
        /// </summary>
        public static string QuoteIdentIfUnquoted(string str) {
            if(str.Length >= 2) {
                if(str[0] == '"' && str[^1] == '"') {
                    return str;
                }
            }
            return QuoteIdent(str);
        }

        public static string QuoteString(string str) {
            return QuoteString(str, StrQuoteChar);
        }

        /// <summary>
        /// Wraps the text in $$ unless it both starts and ends with $$, so abc becomes $$abc$$. The
        /// content is not escaped.
        /// </summary>
        public static string DollarQuoteString(string str) {
            if(!str.StartsWith(DollarQuoteStr) || !str.EndsWith(DollarQuoteStr)) {
                return DollarQuoteStr + str + DollarQuoteStr;
            }

            return str;
        }

        /// <summary>
        /// The single-quote counterpart of QuoteIdentIfUnquoted, with the same
        /// first-and-last-character test.
        /// </summary>
        public static string QuoteStringIfUnquoted(string str) {
            if(str.Length >= 2
                && str[0] == StrQuoteChar
                && str[^1] == StrQuoteChar) {
                return str;
            }
            return QuoteString(str);
        }


        public static string DequoteIdent(string str) {
            return StringUtil.DequoteString(str, '"');
        }

        public static string DequoteString(string str) {
            return StringUtil.DequoteString(str, '\'');
        }

        /// <summary>
        /// Accepts ASCII characters only, so accented or other non-ASCII letters force quoting.
        /// </summary>
        private static bool IsAllowedNameChar(char c) {
            return (c >= 'a' && c <= 'z') || (c >= 'A' && c <= 'Z') || (c >= '0' && c <= '9') || c == '_';
        }

        /// <summary>
        /// Doubles every occurrence of the quote character, which is the CQL escape inside quoted
        /// text, so O'Hara becomes 'O''Hara'. The IndexOf test skips Replace when there is nothing
        /// to double.
        /// </summary>
        private static string QuoteString(string str, char quoteChar) {
            if(str.IndexOf(quoteChar) != -1) {
                return quoteChar + str.Replace(new string(quoteChar, 1), new string(quoteChar, 2)) + quoteChar;
            }
            return quoteChar + str + quoteChar;
        }


        /// <summary>
        /// Copies at most the first 48 characters and replaces anything that is not an underscore,
        /// a Unicode letter or a digit with an underscore, so the length is kept. For example, my
        /// table-1 becomes my_table_1. Unlike QuoteIdentIfNeeded, non-ASCII letters are kept.
        /// </summary>
        public static string GetLegalTableName(string tableName) {
            StringBuilder sb = new StringBuilder();
            for(int i = 0; i < Math.Min(MaxFieldNameLen, tableName.Length); i++) {
                var ch = tableName[i];
                if(ch == '_' || char.IsLetterOrDigit(ch)) {
                    sb.Append(ch);
                } else {
                    sb.Append("_");
                }
            }
            return sb.ToString();
        }

        /// <summary>
        /// Only truncates to 48 characters and replaces nothing, unlike GetLegalTableName.
        /// </summary>
        public static string GetLegalFieldName(string fieldName) {
            return fieldName.Length <= MaxFieldNameLen ? fieldName : fieldName.Substring(0, MaxFieldNameLen);
        }
        
        /// <summary>
        /// Treats the span as time elapsed since the Unix epoch, and the result has offset zero
        /// because EpochStartDate is UTC. A span of one day gives 1970-01-02 00:00 +00:00, and a
        /// negative span gives a moment before 1970.
        /// </summary>
        public static DateTimeOffset TimespanToDateTimeOffset(TimeSpan value) {
            return new DateTimeOffset(EpochStartDate.AddMilliseconds(value.TotalMilliseconds));
        }


        /// <summary>
        /// Writes a CQL map literal with every key and value single-quoted and escaped, in the
        /// dictionary's enumeration order. For example, a→1 and b→2 give {'a':'1','b':'2'}, and an
        /// empty dictionary gives {}.
        /// </summary>
        public static string DictionaryToString(IDictionary<string, string> values) {
            StringBuilder sb = new StringBuilder();
            sb.Append("{");
            bool first = true;
            foreach(var pair in values) {
                if(!first) {
                    sb.Append(",");
                }
                sb.Append(QuoteString(pair.Key) + ":" + QuoteString(pair.Value));
                first = false;
            }
            sb.Append("}");
            return sb.ToString();
        }

        /// <summary>
        /// Uses case-sensitive equality and prefix checks. Names equal to system or starting with
        /// system_ always count. Names starting with dse_ and the name solr_admin count only when
        /// isDse is true.
        /// </summary>
        public static bool IsSystemKeyspace(string name, bool isDse) {
            return name == "system" || name.StartsWith("system_")
                || (isDse && name.StartsWith("dse_"))
                || (isDse && name == "solr_admin");
        }

        /// <summary>
        /// Parses CQL version in supplied string
        /// </summary>
        /// <returns>Parsed version or null, if parsing wasn't successful</returns>
        public static Version ParseCqlVersion(string str) {
            // The pattern matches the first major.minor.patch group anywhere in the text. An
            // optional -suffix is matched but dropped, so 3.4.5-SNAPSHOT gives 3.4.5, while 3.4
            // alone has no match and gives null.
            Match match = Regex.Match(str, @"(\d+)\.(\d+)\.(\d+)(-(\w+))?");
            if(!match.Success || match.Groups.Count < 4) {
                return null;
            }

            // The groups hold only digits, so TryParse fails only when a number overflows int, and
            // that case also gives null.
            if(!int.TryParse(match.Groups[1].Value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out int major)) {
                return null;
            }
            if(!int.TryParse(match.Groups[2].Value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out int minor)) {
                return null;
            }
            if(!int.TryParse(match.Groups[3].Value, NumberStyles.Integer, NumberFormatInfo.InvariantInfo, out int build)) {
                return null;
            }

            return new Version(major, minor, build);
        }


        /// <summary>
        /// Used as a set: only the keys are read, and every value is empty. The keys are lower case
        /// because QuoteIdentIfNeeded lowercases the name before the lookup.
        /// </summary>
        static readonly SortedList<string, string> gReservedKeywords = new SortedList<string, string> {
            { "add", string.Empty },
            { "all", string.Empty },
            { "allow", string.Empty },
            { "alter", string.Empty },
            { "and", string.Empty },
            { "any", string.Empty },
            { "apply", string.Empty },
            { "asc", string.Empty },
            { "ascii", string.Empty },
            { "authorize", string.Empty },
            { "batch", string.Empty },
            { "begin", string.Empty },
            { "bigint", string.Empty },
            { "blob", string.Empty },
            { "boolean", string.Empty },
            { "by", string.Empty },
            { "clustering", string.Empty },
            { "columnfamily", string.Empty },
            { "compact", string.Empty },
            { "count", string.Empty },
            { "counter", string.Empty },
            { "consistency", string.Empty },
            { "create", string.Empty },
            { "date", string.Empty },
            { "decimal", string.Empty },
            { "delete", string.Empty },
            { "desc", string.Empty },
            { "double", string.Empty },
            { "drop", string.Empty },
            { "each_quorum", string.Empty },
            { "filtering", string.Empty },
            { "float", string.Empty },
            { "from", string.Empty },
            { "grant", string.Empty },
            { "in", string.Empty },
            { "index", string.Empty },
            { "inet", string.Empty },
            { "insert", string.Empty },
            { "int", string.Empty },
            { "into", string.Empty },
            { "key", string.Empty },
            { "keyspace", string.Empty },
            { "keyspaces", string.Empty },
            { "level", string.Empty },
            { "limit", string.Empty },
            { "list", string.Empty },
            { "local_one", string.Empty },
            { "local_quorum", string.Empty },
            { "map", string.Empty },
            { "modify", string.Empty },
            { "norecursive", string.Empty },
            { "nosuperuser", string.Empty },
            { "of", string.Empty },
            { "on", string.Empty },
            { "one", string.Empty },
            { "order", string.Empty },
            { "password", string.Empty },
            { "permission", string.Empty },
            { "permissions", string.Empty },
            { "primary", string.Empty },
            { "quorum", string.Empty },
            { "rename", string.Empty },
            { "revoke", string.Empty },
            { "schema", string.Empty },
            { "select", string.Empty },
            { "set", string.Empty },
            { "storage", string.Empty },
            { "superuser", string.Empty },
            { "table", string.Empty },
            { "text", string.Empty },
            { "time", string.Empty },
            { "timestamp", string.Empty },
            { "timeuuid", string.Empty },
            { "to", string.Empty },
            { "token", string.Empty },
            { "three", string.Empty },
            { "truncate", string.Empty },
            { "ttl", string.Empty },
            { "two", string.Empty },
            { "type", string.Empty },
            { "unlogged", string.Empty },
            { "update", string.Empty },
            { "use", string.Empty },
            { "user", string.Empty },
            { "users", string.Empty },
            { "using", string.Empty },
            { "uuid", string.Empty },
            { "values", string.Empty },
            { "varchar", string.Empty },
            { "varint", string.Empty },
            { "where", string.Empty },
            { "with", string.Empty },
            { "writetime", string.Empty }
        };
    }
}
