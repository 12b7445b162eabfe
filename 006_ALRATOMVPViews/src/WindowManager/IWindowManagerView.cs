/*
 * Contract for the view that hosts child windows: the presenter adds, activates, refreshes and
 * removes them and binds the next, previous and close-all buttons.
 */
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.MVP.Views.WindowManager
{
	public delegate void WindowManagerViewCloseWindow(IWindowView window);
	public delegate void MainFormViewActiveWindowChangingDelegate(IWindowView window);

    public interface IWindowManagerView
    {
		void AddWindow(IWindowView window);
        void SetActiveWindow(IWindowView window);
        void WindowChanged(IWindowView window);
        void RemoveWindow(IWindowView viewModel);

        IButtonViewControl NextWindow { get; }
        IButtonViewControl PrevWindow { get; }
        IButtonViewControl CloseAllWindow { get; }
        IButtonViewControl CloseAllButThisWindow { get; }

        /// <summary>
        /// Both events pass the affected IWindowView: one for a close click, the other for a change
        /// of active window.
        /// </summary>
        event WindowManagerViewCloseWindow OnCloseWindowClick;
        event MainFormViewActiveWindowChangingDelegate OnActiveWindowChanging;
    }
}
