/*
 * Holds one index row of a table editor, a name and a column string. Both are null-checked and
 * written directly in the constructor, while later writes go through SetAndNotify.
 */
using System;
using System.Reflection;

namespace NoSQLManager.Cassandra.Views
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class TableEditorViewIndex : ALRATO.MVP.Views.ActiveItem
	{
		private string mColumns;
		private string mName;

		public TableEditorViewIndex(string name, string columns)
		{
			mColumns = columns ?? throw new ArgumentNullException(nameof(columns));
			mName = name ?? throw new ArgumentNullException(nameof(name));
		}

		public string Name
		{
			get => mName;
			set => this.SetAndNotify(ref mName, value);
		}

		public string Columns
		{
			get => mColumns;
			set => this.SetAndNotify(ref mColumns, value);
		}
	}
}
