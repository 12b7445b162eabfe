namespace ALRATO.MVP.Views.ViewControl
{
	// edit control with an additional button
	public delegate void ButtonEditViewControlClick(IButtonEditViewControl editControl, int buttonIndex);

	/// <summary>
	/// buttonIndex tells which of the control's extra buttons was clicked.
	/// </summary>
	public interface IButtonEditViewControl : ITextViewControl
	{
		event ButtonEditViewControlClick OnClick;
	}
}
