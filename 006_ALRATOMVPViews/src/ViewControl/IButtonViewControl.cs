/*
 * Button control contract that also implements ICommand for command binding.
 */
using System.Windows.Input;

namespace ALRATO.MVP.Views.ViewControl
{
	/// <summary>
	/// BeforeClick handlers can set cancel to true to stop the click.
	/// </summary>
	public delegate void ButtonControlBeforeClickDelegate(IButtonViewControl viewControl, ref bool cancel);
	public delegate void ButtonControlChangedDelegate(IButtonViewControl viewControl);

	public interface IButtonViewControl : IViewControl, ICommand
	{
		void Click();

		string Caption { get; set; }

		string Hint { get; set; }

		event ButtonControlBeforeClickDelegate BeforeClick;
		event ButtonControlChangedDelegate OnClick;
	}
}
