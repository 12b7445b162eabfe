namespace ALRATO.MVP.Views.ViewControl
{
	/// <summary>
	/// A number edit.
	/// </summary>
	public interface INumberViewControl : IEditViewControl<decimal>
	{
	}
}
