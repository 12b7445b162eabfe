// Stand-in for the Cassandra C# driver, which no registry here serves: only the members the code calls.
// A RowSet holds the columns and rows its constructor is given.
using System;
using System.Collections;
using System.Collections.Generic;

namespace Cassandra
{
    public class CqlColumn
    {
        public string Name { get; set; }
        public ColumnTypeCode TypeCode { get; set; }
        public IColumnInfo TypeInfo { get; set; }
        public Type Type { get; set; }
    }

    public class Row
    {
        private readonly object[] mValues;

        public Row(params object[] values)
        {
            mValues = values;
        }

        public int Length => mValues.Length;

        public object this[int index] => mValues[index];
    }

    public class RowSet : IEnumerable<Row>
    {
        private readonly List<Row> mRows;

        public RowSet(CqlColumn[] columns, IEnumerable<Row> rows)
        {
            Columns = columns;
            mRows = new List<Row>(rows);
        }

        public CqlColumn[] Columns { get; }

        public IEnumerable<Row> GetRows() => mRows;

        public IEnumerator<Row> GetEnumerator() => mRows.GetEnumerator();

        IEnumerator IEnumerable.GetEnumerator() => GetEnumerator();
    }
}
