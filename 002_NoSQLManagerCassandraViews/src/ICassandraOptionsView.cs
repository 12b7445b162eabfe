/*
 * Declares the options dialog with table editor limits, an F5 execution switch and shell font and
 * error settings, and lets the caller open it at a given OptionsViewPage.
 */
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

namespace NoSQLManager.Cassandra.Views
{
	public interface ICassandraOptionsView : IOptionsView, IDialogView
	{
		void OpenAtPage(OptionsViewPage page);
		INumberViewControl TableEditorRecordLimit { get; }
		IComboEditViewControl TableEditorTab { get; }
		ICheckViewControl UseF5ToExecuteSelected { get; }

		IComboEditViewControl ShellFontName { get; }
		IComboEditViewControl ShellFontSize { get; }
		ICheckViewControl ShellAbortOnError { get; }
	}
}
