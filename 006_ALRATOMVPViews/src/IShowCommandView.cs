/*
 * Dialog showing command text, with a button that copies it to the clipboard.
 */
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.MVP.Views
{
	public interface IShowCommandView : IDialogView
	{
		void SetCommandText(string text);
		IButtonViewControl CopyToClipboard { get; }
	}
}
