namespace ALRATO.MVP.Views.ViewControl
{
	/// <summary>
	/// A check box: Value is its checked state.
	/// </summary>
	public interface ICheckViewControl : IEditViewControl<bool>
	{
	}
}
