/*
 * Holds one trigger row of a table editor, a name and a using class. Unlike the column and index
 * rows, its constructor assigns through the property setters, so SetAndNotify runs for both values
 * during construction, UsingClass first.
 */
using System;
using System.Reflection;

namespace NoSQLManager.Cassandra.Views
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class TableEditorViewTrigger : ALRATO.MVP.Views.ActiveItem
	{
		private string mName;
		private string mUsingClass;

		public TableEditorViewTrigger(string name, string usingClass)
		{
			this.UsingClass = usingClass ?? throw new ArgumentNullException(nameof(usingClass));
			this.Name = name ?? throw new ArgumentNullException(nameof(name));
		}

		public string Name
		{
			get => mName;
			set => this.SetAndNotify(ref mName, value);
		}

		public string UsingClass
		{
			get => mUsingClass;
			set => this.SetAndNotify(ref mUsingClass, value);
		}
	}
}
