/*
 * Keeps child windows in a list whose order is the tab order, tracks the active one, and copies
 * every change to the view. Opening a window appends it and activates it. Closing a window removes
 * it from the view and the list; if it was active, the window that moved into its index becomes
 * active, or the new last window if it was last. Next and previous step through the list in a
 * cycle from the active window. The close-all commands loop over a copy of the list, so each close
 * can shrink the real list safely.
 */
using System.Collections.Generic;
using ALRATO.MVP.Views.WindowManager;

namespace Cassandra.AvaloniaUI
{
    /// <summary>
    /// Keeps the main window's open child windows in tab order and which one is active, and
    /// answers the window manager view's tab, close and Window-menu events.
    /// </summary>
    public class MainWindowManager
    {
        private readonly IWindowManagerView mView;
        private readonly List<IWindowView> mWindows = new List<IWindowView>();

        public MainWindowManager(IWindowManagerView view)
        {
            mView = view;
            mView.OnCloseWindowClick += CloseWindow;
            mView.OnActiveWindowChanging += ActivateWindow;
            mView.NextWindow.OnClick += _ => ActivateWindow(Neighbour(1));
            mView.PrevWindow.OnClick += _ => ActivateWindow(Neighbour(-1));
            mView.CloseAllWindow.OnClick += _ => CloseAll(null);
            mView.CloseAllButThisWindow.OnClick += _ => CloseAll(ActiveWindow);
        }

        private IWindowView ActiveWindow { get; set; }

        public void OpenWindow(IWindowView window)
        {
            mWindows.Add(window);
            mView.AddWindow(window);
            window.ShowWindow();
            ActivateWindow(window);
        }

        public void ActivateWindow(IWindowView window)
        {
            if (window == null)
                return;
            ActiveWindow = window;
            mView.SetActiveWindow(window);
        }

        public void CloseWindow(IWindowView window)
        {
            int index = mWindows.IndexOf(window);
            if (index < 0)
                return;
            mView.RemoveWindow(window);
            window.CloseWindow();
            mWindows.RemoveAt(index);
            if (window != ActiveWindow)
                return;
            ActiveWindow = null;
            if (mWindows.Count != 0)
                ActivateWindow(mWindows[System.Math.Min(index, mWindows.Count - 1)]);
        }

        private IWindowView Neighbour(int step)
        {
            if (mWindows.Count == 0)
                return null;
            int index = mWindows.IndexOf(ActiveWindow);
            // Adding Count keeps the sum non-negative before the modulo. Example: active at 0 of 3
            // with step -1 gives (0 - 1 + 3) % 3 = 2, the last window.
            return mWindows[(index + step + mWindows.Count) % mWindows.Count];
        }

        private void CloseAll(IWindowView keep)
        {
            foreach (IWindowView window in mWindows.ToArray())
                if (window != keep)
                    CloseWindow(window);
        }
    }
}
