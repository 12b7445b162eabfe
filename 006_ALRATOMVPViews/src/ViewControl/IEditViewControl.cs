/*
 * Generic edit control holding a Value of type T, with a read-only mode and a change event.
 */
namespace ALRATO.MVP.Views.ViewControl
{
	public delegate void EditControlChangedDelegate<T>(IEditViewControl<T> control);

	public interface IEditViewControl<T> : IViewControl
	{
		void SelectAll();

		T Value { get; set; }
		bool ReadOnly { get; set; }

		event EditControlChangedDelegate<T> ValueChanged;
	}
}
