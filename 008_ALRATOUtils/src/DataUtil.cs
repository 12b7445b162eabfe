/*
 * Builds tab-separated text for pasting into a spreadsheet. It writes a header line of column
 * names taken from the first row's table, then one line per row. It also checks whether a DateTime
 * has a time part or a date other than 1970-01-01.
 */
using System.Collections.Generic;
using System.Data;
using System.Text;

namespace ALRATO.Utils;

public static class DataUtil
{
	/// <summary>
	/// All rows are read with the first row's column layout; an empty sequence returns an empty
	/// string.
	/// </summary>
	public static string DataRowsToExcelClipboardFormat(IEnumerable<DataRow> rows, bool ignoreFistColumn)
	{
		int initColumn = ignoreFistColumn ? 1 : 0;
		
		StringBuilder sb = new StringBuilder();
		DataTable firstTable = null;
		foreach (DataRow row in rows)
		{
			if (firstTable == null)
			{
				firstTable = row.Table;
				for (int col = initColumn; col < firstTable.Columns.Count; col++)
				{
					if (col != initColumn) sb.Append('\t');
					sb.Append(QuoteIfNeeded(firstTable.Columns[col].ColumnName));
					if (col == firstTable.Columns.Count - 1) sb.AppendLine();
				}					
			}
			
			for (int col = initColumn; col < firstTable.Columns.Count; col++)
			{
				if (col != initColumn) sb.Append('\t');
				
				string str;
				// DBNull becomes an empty cell; other non-string values use ToString, which
				// formats with the current culture.
				if (row[col] is string) str = (string)row[col];
				else if (row[col] is System.DBNull) str = string.Empty;
				else str = row[col].ToString();
				
				sb.Append(QuoteIfNeeded(str));
				if (col == firstTable.Columns.Count - 1) sb.AppendLine();
			}
		}

		return sb.ToString();
	}
	
	public static bool HasTimePart(System.DateTime value)
	{
		return value.Hour != 0 || value.Minute != 0 || value.Second != 0 || value.Millisecond != 0;
	}
	
	public static bool HasDatePart(System.DateTime value)
	{
		// Treats 1970-01-01 as carrying no date, whatever the time of day.
		return value.Year != 1970 || value.Month != 1 || value.Day != 1;
	}
	
	private static string QuoteIfNeeded(string value)
	{
		bool quote = false;
		foreach (char ch in value)
		{
			// Any character at or below the space code (space, tab, line breaks, other control
			// characters) or a double quote causes quoting with inner quotes doubled.
			if ((ch <= ' ') || (ch == '"'))
			{
				quote = true;
				break;
			}
		}
				
		return quote ? StringUtil.QuoteStringDouble(value) : value;
	}
}
