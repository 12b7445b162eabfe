/*
 * Options dialog contract with one control per setting; ConfigurationForAllUsers is a plain bool
 * property, so it has no change event of its own.
 */
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.MVP.Views
{
	public interface IOptionsView : IDialogView
	{
		ICheckViewControl ConfirmExit { get; }
		ICheckViewControl ShowStartPageAtStartup { get; }
		IComboEditViewControl DBExplorerServersSortignOrder { get; }
		ICheckViewControl ShowPasswordsOnInput { get; }
		IComboEditViewControl VisualSkin { get; }
		IComboEditViewControl AppFontSize { get; }
		ICheckViewControl SupportHieroglyphs { get; }
		bool ConfigurationForAllUsers { get; set; }
	}
}
