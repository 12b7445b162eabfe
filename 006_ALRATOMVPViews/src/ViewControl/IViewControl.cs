/*
 * Base for all view controls: focus, enabled and visible state, and an event when visibility
 * changes.
 */
namespace ALRATO.MVP.Views.ViewControl
{
	public delegate void ViewControlVisibleChangedDelegate(IViewControl control);

	public interface IViewControl
	{
		void SetFocus();

		bool Enabled { get; set; }
		bool Visible { get; set; }

		event ViewControlVisibleChangedDelegate OnVisibleChanged;
	}
}
