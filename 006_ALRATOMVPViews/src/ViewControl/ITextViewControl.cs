/*
 * String edit control that also raises OnSelectAll, passing itself.
 */
namespace ALRATO.MVP.Views.ViewControl
{
	public delegate void TextViewControlSelectAllControl(ITextViewControl control);

	public interface ITextViewControl : IEditViewControl<string>
	{
		event TextViewControlSelectAllControl OnSelectAll;
	}
}
