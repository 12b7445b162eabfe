/*
 * Holds one named option of a table editor, whose Value setter lets the OnValueChanged handler
 * veto a change before it is stored.
 */
using System;
using System.Reflection;

namespace NoSQLManager.Cassandra.Views
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class TableEditorViewOption : ALRATO.MVP.Views.ActiveItem
	{
		private string mValue;

		/// <summary>
		/// A public delegate field, not an event, so assigning it replaces any earlier handler; the
		/// constructor does not invoke it.
		/// </summary>
		public TableEditorViewOptionValueChangedHandler OnValueChanged;

		public TableEditorViewOption(string name, string value, bool isWideValue = false)
		{
			this.Name = name ?? throw new ArgumentNullException(nameof(name));
			this.mValue = value ?? throw new ArgumentNullException(nameof(value));
			this.IsWideValue = isWideValue;
		}

		public string Name { get; }

		public string Value
		{
			get => mValue;
			set
			{
				// An equal value returns before the handler runs, so no validation or notification
				// happens.
				if (mValue == value)
					return;
				// Any exception from the handler becomes a DataValidationException with the same
				// message, and the old value stays; for example, "a" stays "a" if setting "b"
				// throws.
				try
				{
					OnValueChanged(this.Name, value);
				}
				catch (Exception e)
				{
					throw new DataValidationException(e.Message);
				}
				this.SetAndNotify(ref mValue, value);
			}
		}

		public bool IsWideValue { get; }
	}
}
