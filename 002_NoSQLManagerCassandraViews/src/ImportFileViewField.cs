/*
 * Holds one mapped column for an import: the file column, its data type, the target table column
 * and preview values. The constructor throws ArgumentNullException for any null argument, and all
 * four properties are get-only. PreviewValues keeps the caller's list, so later edits to that list
 * show through.
 */
using System;
using System.Collections.Generic;

namespace NoSQLManager.Cassandra.Views
{
	public class ImportFileViewField
	{
		public ImportFileViewField(string fileColumn, string dataType, string tableColumn, List<string> previewValues)
		{
			this.FileColumn = fileColumn ?? throw new ArgumentNullException(nameof(fileColumn));
			this.DataType = dataType ?? throw new ArgumentNullException(nameof(dataType));
			this.TableColumn = tableColumn ?? throw new ArgumentNullException(nameof(tableColumn));
			this.PreviewValues = previewValues ?? throw new ArgumentNullException(nameof(previewValues));
		}

		public string FileColumn { get; }

		public string DataType { get; }

		public string TableColumn { get; }

		public List<string> PreviewValues { get; }
	}
}
