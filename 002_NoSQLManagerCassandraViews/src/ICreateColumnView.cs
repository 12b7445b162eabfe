/*
 * Declares the column dialog: name, type, and static, clustering and partition key flags. It has
 * separate switches for edit mode and new-table mode, plus an add-and-continue button.
 */
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

namespace NoSQLManager.Cassandra.Views
{
	public interface ICreateColumnView : IDialogView
	{
		void SetEditMode(bool editMode);
		void SetNewTableMode(bool newTableMode);
		ITextViewControl ColumnName { get; }
		ITextViewControl ColumnType { get; }
		ICheckViewControl Static { get; }
		ICheckViewControl ClusteringKey { get; }
		ICheckViewControl PartitionKey { get; }
		IButtonViewControl AddAndContinueCommand { get; }
		IButtonViewControl ShowCommand { get; }
	}
}
