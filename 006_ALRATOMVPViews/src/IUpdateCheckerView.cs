/*
 * Dialog contract whose content is given as an HTML string.
 */
namespace ALRATO.MVP.Views
{
	public interface IUpdateCheckerView : IDialogView
	{
		void SetHtml(string html);
	}
}
