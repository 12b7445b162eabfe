using System.Drawing;

namespace ALRATO.MVP.Views.ViewControl
{
	/// <summary>
	/// A colour picker: Value is the picked colour.
	/// </summary>
	public interface IColorViewControl : IEditViewControl<Color>
	{
	}
}
