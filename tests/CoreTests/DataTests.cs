/*
 * Feeds one two-row RowSet, built from the driver stub, through two loaders. DataTableConstructor
 * makes an ADO.NET DataTable; CassandraDataSet keeps columns with key flags and pages through
 * rows. The rows hold a multi-line text, a geometry point, a list and nulls, which covers type
 * mapping, display text, line counts, CQL output, empty input and cancellation.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Threading;
using ALRATO.CassanrdraUtils;
using ALRATO.CassanrdraUtils.Data;
using Cassandra;
using Cassandra.Geometry;
using Xunit;

namespace CoreTests;

public class DataTests
{
	private static RowSet CreateRowSet()
	{
		// The point column is Custom and is told apart only by its .NET Type; the list column
		// carries its element type in TypeInfo.
		var columns = new[]
		{
			new CqlColumn { Name = "id", TypeCode = ColumnTypeCode.Int },
			new CqlColumn { Name = "name", TypeCode = ColumnTypeCode.Text },
			new CqlColumn { Name = "loc", TypeCode = ColumnTypeCode.Custom, Type = typeof(Point) },
			new CqlColumn { Name = "tags", TypeCode = ColumnTypeCode.List, TypeInfo = new ListColumnInfo { ValueTypeCode = ColumnTypeCode.Text } },
		};
		return new RowSet(columns, new[]
		{
			new Row(1, "a\nb\nc", new Point(1, 2), new List<string> { "x" }),
			new Row(2, "d", null, null),
		});
	}

	[Fact]
	public void DataTableConstructorLoadsRowSet()
	{
		DataTable table = DataTableConstructor.Create(CreateRowSet(), CancellationToken.None);

		// An extra first column, Column1 of type object, holds a DataTableRowExtra for each row,
		// and the data columns follow it. The point and list columns become strings.
		Assert.Equal(new[] { "Column1", "id", "name", "loc", "tags" }, table.Columns.Cast<DataColumn>().Select(c => c.ColumnName));
		Assert.Equal(new[] { typeof(object), typeof(int), typeof(string), typeof(string), typeof(string) }, table.Columns.Cast<DataColumn>().Select(c => c.DataType));
		Assert.Equal(CassandraBuiltInType.Point, DataTableConstructor.GetCassandraBuiltInTypeFromColumn(table.Columns[3]));
		Assert.Equal(new[] { ColumnTypeCode.Int, ColumnTypeCode.Text, ColumnTypeCode.Custom, ColumnTypeCode.List }, DataTableConstructor.GetTableExtraData(table).ValueTypes);

		DataRow row = table.Rows[0];
		// The point is shown as its WKT text, and the list as ['x'] with each item single-quoted.
		Assert.Equal(new object[] { 1, "a\nb\nc", "POINT (1 2)", "['x']" }, row.ItemArray.Skip(1));
		var extra = (DataTableRowExtra)row[0];
		// MaxLinesCount is the largest line count of any cell in the row: a\nb\nc gives 3. The
		// second row, which has no line breaks, gives 1.
		Assert.Equal(3, extra.MaxLinesCount);
		// The extra object keeps the original driver values behind the display strings.
		Assert.IsType<Point>(extra.Values[2]);
		Assert.Equal("'POINT (1 2)'", DataTableConstructor.TableValueToCql(row[3], CassandraBuiltInType.Point));
		Assert.Equal(new object[] { DBNull.Value, DBNull.Value }, table.Rows[1].ItemArray.Skip(3));
		Assert.Equal(1, ((DataTableRowExtra)table.Rows[1][0]).MaxLinesCount);
		// Loading leaves every row Unchanged, so the only changes the table reports later are the
		// user's edits.
		Assert.All(table.Rows.Cast<DataRow>(), r => Assert.Equal(DataRowState.Unchanged, r.RowState));
	}

	[Fact]
	public void DataTableConstructorEdgeCases()
	{
		// With no columns, Create returns null rather than an empty table. A token that is already
		// cancelled makes it throw.
		Assert.Null(DataTableConstructor.Create(new RowSet(new CqlColumn[0], new Row[0]), CancellationToken.None));
		Assert.Throws<OperationCanceledException>(() => DataTableConstructor.Create(CreateRowSet(), new CancellationToken(true)));
	}

	[Fact]
	public void CassandraDataSetLoadsRowSet()
	{
		// The first array names the primary-key columns and the second names the clustering-key
		// columns, matched by column name.
		var dataSet = new CassandraDataSet(new[] { "id" }, new[] { "name" });
		Assert.Equal(0, dataSet.Count);
		dataSet.LoadData(CreateRowSet(), CancellationToken.None);

		Assert.Equal(new[] { typeof(int), typeof(string) }, dataSet.Columns.Take(2).Select(c => c.DataType));
		Assert.Equal(CassandraBuiltInType.Point, dataSet.Columns[2].BuiltInType);
		Assert.Equal("'POINT (1 2)'", ValueConverter.TableValueToCql(dataSet.GetRows()[0][2], dataSet.Columns[2].BuiltInType));
		Assert.Equal(new[] { true, false }, dataSet.Columns.Take(2).Select(c => c.IsPrimaryKey));
		Assert.Equal(new[] { false, true }, dataSet.Columns.Take(2).Select(c => c.IsClusteringKey));
		Assert.Equal(3, dataSet.Columns[1].MaxLinesCount);
		Assert.Equal(2, dataSet.Count);
		// GetRows(start, count) cuts count down to the rows that remain: from row 1, asking for 5
		// gives only the last row. A start equal to Count gives no rows, while a count of 0 or a
		// negative start throws.
		Assert.Equal(new object[] { 2, "d", DBNull.Value, DBNull.Value }, dataSet.GetRows(1, 5).Single());
		Assert.Empty(dataSet.GetRows(2, 1));
		Assert.Throws<ArgumentOutOfRangeException>(() => dataSet.GetRows(0, 0));
		Assert.Throws<ArgumentOutOfRangeException>(() => dataSet.GetRows(-1, 1));
		Assert.Throws<OperationCanceledException>(() => dataSet.LoadData(CreateRowSet(), new CancellationToken(true)));
	}
}
