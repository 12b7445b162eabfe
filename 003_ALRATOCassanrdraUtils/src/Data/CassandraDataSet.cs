/*
 * Turns a driver RowSet into an in-memory table. LoadData first builds one column descriptor per
 * result column, flagging key membership from the name lists given at construction. It then
 * converts every row value by its column's type code and records, per column, the largest line
 * count seen in string values. Rows are stored as object arrays whose positions match the Columns
 * list, and GetRows hands out a paged view whose enumerator walks the stored list by index without
 * copying it. Until LoadData runs, Columns and the parameterless GetRows return null, Count
 * returns 0 and the paged GetRows throws.
 */
using Cassandra;
using ALRATO.Utils;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Threading;
using System.Threading.Tasks;

namespace ALRATO.CassanrdraUtils.Data
{
	/// <summary>
	/// Describes one result column; the key flags and MaxLinesCount can be set only within the
	/// assembly, which CassandraDataSet does while loading.
	/// </summary>
	public class CassandraDataSetColumn
	{
		public CassandraDataSetColumn(string columnName, CassandraBuiltInType builtInType, Type dataType, ColumnTypeCode columnTypeCode, IColumnInfo columnInfo)
		{
			ColumnName = columnName ?? throw new ArgumentNullException(nameof(columnName));
			BuiltInType = builtInType;
			DataType = dataType ?? throw new ArgumentNullException(nameof(dataType));
			ColumnTypeCode = columnTypeCode;
			ColumnInfo = columnInfo;
		}

		public string ColumnName { get; }
		public CassandraBuiltInType BuiltInType { get; }
		public Type DataType { get; }

		public bool IsPrimaryKey { get; internal set; }
		public bool IsClusteringKey { get; internal set; }

		public ColumnTypeCode ColumnTypeCode { get; }
		public IColumnInfo ColumnInfo { get; }

		/// <summary>
		/// Largest line count among the column's non-null string values, as counted by
		/// StringUtil.GetTextLinesCount; stays 0 for non-string columns or when every value is
		/// DBNull.
		/// </summary>
		public int MaxLinesCount { get; internal set; }
	}

	public class CassandraDataSet
	{
		private List<object[]> mRows;

		private List<CassandraDataSetColumn> mColumns;

		/// <summary>
		/// The parameterless form flags no column as a primary or clustering key.
		/// </summary>
		public CassandraDataSet()
			: this(new string[] { }, new string[] { })
		{
		}

		/// <summary>
		/// Key names are copied into private lists and later matched against result column names
		/// with exact, case-sensitive comparison.
		/// </summary>
		public CassandraDataSet(IEnumerable<string> primaryKeyColumns, IEnumerable<string> clusteringKeyColumns)
		{
			if (primaryKeyColumns == null)
				throw new ArgumentNullException(nameof(primaryKeyColumns));
			if (clusteringKeyColumns == null)
				throw new ArgumentNullException(nameof(clusteringKeyColumns));

			mPrimaryKeyColumns = new List<string>(primaryKeyColumns);
			mClusteringKeyColumns = new List<string>(clusteringKeyColumns);
		}

		/// <summary>
		/// Runs LoadData on a thread-pool thread and yields the number of rows loaded; awaiting the
		/// task rethrows the OperationCanceledException raised on cancellation.
		/// </summary>
		public Task<int> LoadDataAsync(RowSet rowSet, CancellationToken cancellationToken)
		{
			return Task.Run(() =>
			{
				LoadData(rowSet, cancellationToken);
				return mRows.Count;
			});
		}

		public void LoadData(RowSet rowSet, CancellationToken cancellationToken)
		{
			// Columns are rebuilt before any row is read because each value's conversion looks up
			// its column by position; a second call discards the previous columns and rows.
			mColumns = new List<CassandraDataSetColumn>();
			LoadColumns(rowSet);

			// A new list is assigned rather than the old one cleared, so views returned earlier by
			// GetRows keep reading the previous rows.
			mRows = new List<object[]>();
			foreach (Row row in rowSet)
			{
				// Checked once per row, so cancellation leaves mRows holding only the rows
				// converted so far.
				cancellationToken.ThrowIfCancellationRequested();

				var outputRow = new object[row.Length];
				for (int i = 0; i < row.Length; i++)
				{
					// Index i in the row lines up with index i in mColumns because both come from
					// the same RowSet in the same order.
					object columnValue = ValueConverter.RowValueToTableValue(row[i], mColumns[i].ColumnTypeCode, mColumns[i].ColumnInfo);
					outputRow[i] = columnValue;
					if (columnValue != DBNull.Value)
					{
						if (columnValue is string)
							mColumns[i].MaxLinesCount = Math.Max(mColumns[i].MaxLinesCount, StringUtil.GetTextLinesCount(columnValue as string));
					}
				}
				mRows.Add(outputRow);
			}
		}

		/// <summary>
		/// Rows are read lazily by the returned view, so a start past the end yields nothing rather
		/// than throwing. Example: with 6 rows, GetRows(5, 3) yields only row 5.
		/// </summary>
		public IEnumerable<object[]> GetRows(int startIndex, int count)
		{
			if (startIndex < 0)
				throw new ArgumentOutOfRangeException(nameof(startIndex), "Start index should be equal or greater than 0.");
			if (count <= 0)
				throw new ArgumentOutOfRangeException(nameof(count), "Rows count should be greater than 0.");

			return new DataSetProviderEnumerable(mRows, startIndex, count);
		}

		/// <summary>
		/// Returns the live list itself, not a copy; null before the first load.
		/// </summary>
		public IReadOnlyList<object[]> GetRows()
		{
			return mRows;
		}

		private readonly List<string> mPrimaryKeyColumns;
		private readonly List<string> mClusteringKeyColumns;

		private void LoadColumns(RowSet rowSet)
		{
			foreach (CqlColumn column in rowSet.Columns)
			{
				// The built-in type and the .NET column type are derived from the driver's column
				// metadata; the raw type code and type info are kept too because LoadData needs
				// them to convert each value.
				CassandraBuiltInType builtInType = CassandraBuiltInTypeHelper.FromColumnTypeCode(column);
				Type dataType = DataTableConstructor.CassandraBuiltInTypeToDataColumnType(builtInType);
				CassandraDataSetColumn newColumn = new CassandraDataSetColumn(column.Name, builtInType, dataType, column.TypeCode, column.TypeInfo);
				newColumn.IsPrimaryKey = mPrimaryKeyColumns.Contains(column.Name);
				newColumn.IsClusteringKey = mClusteringKeyColumns.Contains(column.Name);
				mColumns.Add(newColumn);
			}
		}

		public List<CassandraDataSetColumn> Columns { get { return mColumns; } }

		public int Count
		{
			get
			{
				if (mRows == null)
					return 0;
				return mRows.Count;
			}
		}
	}

	/// <summary>
	/// Deferred, re-enumerable window over a row list; each GetEnumerator call starts a fresh
	/// cursor at startIndex.
	/// </summary>
	class DataSetProviderEnumerable : IEnumerable<object[]>
	{
		private readonly List<object[]> mFetchedRows;
		private readonly int mStartIndex;
		private readonly int mCount;

		internal DataSetProviderEnumerable(List<object[]> fetchedRows, int startIndex, int count)
		{
			mFetchedRows = fetchedRows ?? throw new ArgumentNullException(nameof(fetchedRows));
			if (startIndex < 0)
				throw new ArgumentOutOfRangeException(nameof(startIndex), "Start index should be equal or greater than 0.");
			if (count <= 0)
				throw new ArgumentOutOfRangeException(nameof(count), "Rows count should be greater than 0.");
			mStartIndex = startIndex;
			mCount = count;
		}


		public IEnumerator<object[]> GetEnumerator()
		{
			return new DataSetProviderEnumerator(mFetchedRows, mStartIndex, mCount);
		}

		IEnumerator IEnumerable.GetEnumerator()
		{
			return GetEnumerator();
		}
	}

	/// <summary>
	/// Cursor that counts the rows handed out rather than storing a position; the current row index
	/// is start + processed - 1.
	/// </summary>
	class DataSetProviderEnumerator : IEnumerator<object[]>
	{
		private readonly List<object[]> mFetchedRows;
		private readonly int mStartIndex;
		private readonly int mCount;
		private int mProcessedRows;

		internal DataSetProviderEnumerator(List<object[]> fetchedRows, int startIndex, int count)
		{
			mFetchedRows = fetchedRows ?? throw new ArgumentNullException(nameof(fetchedRows));
			if (startIndex < 0)
				throw new ArgumentOutOfRangeException(nameof(startIndex), "Start index should be equal or greater than 0.");
			if (count <= 0)
				throw new ArgumentOutOfRangeException(nameof(count), "Rows count should be greater than 0.");
			mStartIndex = startIndex;
			mCount = count;
			mProcessedRows = 0;
		}

		public void Dispose()
		{
		}

		public bool MoveNext()
		{
			// Stops after count rows or at the end of the list, whichever comes first; the list's
			// Count is read on each call.
			if (mProcessedRows >= mCount || (mStartIndex + mProcessedRows) >= mFetchedRows.Count)
				return false;

			++mProcessedRows;
			return true;
		}

		public void Reset()
		{
			// Rewinds to before the first row of the window, so the next MoveNext makes startIndex
			// current again.
			mProcessedRows = 0;
		}

		/// <summary>
		/// Valid only after MoveNext returned true; before that the index is startIndex - 1, which
		/// for startIndex 0 is -1 and makes the list indexer throw.
		/// </summary>
		public object[] Current => mFetchedRows[mStartIndex + (mProcessedRows - 1)];

		object IEnumerator.Current => Current;
	}
}
