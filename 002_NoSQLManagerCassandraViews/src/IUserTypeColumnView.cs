/*
 * Defines a dialog that takes a column name and type, offers supplied field types, and has an
 * edit-mode switch and an add-and-continue command.
 */
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using System.Collections.Generic;

namespace NoSQLManager.Cassandra.Views
{
	public interface IUserTypeColumnView : IDialogView
	{
		void SetEditMode(bool editMode);
		void SetFieldTypes(IEnumerable<string> fieldTypes);

		IButtonViewControl AddAndContinueCommand { get; }
		ITextViewControl ColumnName { get; }
		ITextViewControl ColumnType { get; }
	}
}
