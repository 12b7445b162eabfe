/*
 * Declares the index dialog: name, class, field and options, and check controls for keys, values,
 * entries and full indexing. It also has an edit-mode switch and a show-command button.
 */
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

namespace NoSQLManager.Cassandra.Views
{
	public interface ICreateIndexView : IDialogView
	{
		void SetEditMode(bool editMode);
		ITextViewControl IndexName { get; }
		IComboEditViewControl ClassName { get; }
		IComboEditViewControl FieldName { get; }
		ITextViewControl Options { get; }
		ICheckViewControl KeysIndex { get; }
		ICheckViewControl ValuesIndex { get; }
		ICheckViewControl EntriesIndex { get; }
		ICheckViewControl FullIndex { get; }
		IButtonViewControl ShowCommand { get; }
	}
}
