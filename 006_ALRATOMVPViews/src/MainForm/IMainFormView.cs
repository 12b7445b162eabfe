/*
 * Main window contract: the presenter shows and closes it, installs main menu commands, and sets
 * the active workarea item, caption, theme, font size and stored position. It hears back through
 * shown, close and menu command events.
 */
using ALRATO.MVPCommon.Workarea;

namespace ALRATO.MVP.Views.MainForm
{
	public delegate void MainFormViewCloseDelegate();
	public delegate void MainFormViewMenuCommandDelegate(MenuCommand command);
	public delegate void MainFormViewNotifyDelegate();

	public enum MainFormViewEventType
	{
		Shown,
		Close
	}

	public enum ViewVisualTheme
	{
		Light,
		Dark,
		Material
	}

	public interface IMainFormView
	{
		void ShowView();

		void CloseView();

		void SetMainMenuCommands(MenuCommandList menuCommands);

		void SetActiveItem(IWorkareaItem item);

		void SetCaption(string caption);

		void SetSizeForScreenshots();

		void SetSizeForScreenshots2();
		
		void SetVisualTheme(ViewVisualTheme visualTheme);

		void SetFontSize(int fontSize);

		void SetSupportHieroglyphs(bool supportHieroglyphs);

		/// <summary>
		/// Read and written as one MainFormViewPosition object.
		/// </summary>
		MainFormViewPosition Position { get; set; }
		
		event MainFormViewNotifyDelegate OnViewShown;
		event MainFormViewCloseDelegate OnViewClose;
		event MainFormViewMenuCommandDelegate OnMenuCommand;
	}
}
