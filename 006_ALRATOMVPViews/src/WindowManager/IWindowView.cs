/*
 * Child window contract with caption, hint, glyph and optional tab color, plus ViewChildWindowType
 * naming the editor window kinds.
 */
using System.Drawing;

namespace ALRATO.MVP.Views.WindowManager
{
	public enum ViewChildWindowType
	{
		TableEditor,
		UserEditor,
		GridFSEditor,
		SqlEditor,
		MapReduceEditor
	}

	public interface IWindowView
	{
		void ShowWindow();

		void CloseWindow();

		void SetActiveWindow(bool isActive);

		void SetParent(object parent);

		string Caption { get; set; }

		string CaptionHint { get; set; }

		Image Glyph { get; }

		Color? TabColor { get; set; }
	}
}
