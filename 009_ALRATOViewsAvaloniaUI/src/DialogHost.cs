/*
 * Shows dialogs as overlays inside a window's grid instead of separate windows. ShowDialogAsync
 * wraps the control in a highlight border, a sized panel and a dimming backdrop, adds that to the
 * grid, and waits on a task that only CloseDialog completes. Open dialogs are kept in a list where
 * the last entry is the active one. When a dialog closes, the highlight and focus move back to the
 * dialog that is now last.
 */
using System;
using System.Collections.Generic;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;

namespace ALRATO.Views.AvaloniaUI
{
    public class DialogHostHelper : IDialogHost
    {
        private readonly List<DialogHostRecord> mDialogs;
        private readonly WindowBase mWindow;
        private readonly Grid mContainer;

        private readonly IBrush ActiveDialogBorderBrush = new SolidColorBrush(Color.Parse("#2196F3"));
        
        public DialogHostHelper(WindowBase window, Grid container)
        {
            mWindow = window ?? throw new ArgumentNullException(nameof(window));
            mContainer = container ?? throw new ArgumentNullException(nameof(container));
            mDialogs = new List<DialogHostRecord>();
        }

        public async Task ShowDialogAsync(DialogControlBase userControl)
        {
            // Gives the dialog the window's background so it stays opaque over the dimmed
            // backdrop.
            userControl.Background = mWindow.Background;
            
            var userControlBorder = new Border()
            {
                BorderThickness = new Thickness(2),
                BorderBrush = ActiveDialogBorderBrush,
                Child = userControl
            };
            
            // The extra 4 covers the 2-pixel border on each side, so a 300 by 200 control gets a
            // 304 by 204 panel.
            var panel = new Panel()
            {
                Width = userControl.Width + 4,
                Height = userControl.Height + 4,
                Children =
                {
                    userControlBorder
                }
            };
            
            // Semi-transparent black backdrop that dims whatever lies beneath the dialog.
            var border = new Border()
            {
                Background = new SolidColorBrush(0x50000000),
                Child = panel
            };
            mContainer.Children.Add(border);
            
            // Clears the highlight from every earlier dialog so only the newest one shows it.
            foreach (DialogHostRecord record in mDialogs)
                record.UserControlBorder.BorderBrush = null;
            
            var tcs = new TaskCompletionSource<bool>();
            mDialogs.Add(new DialogHostRecord(userControl, border, userControlBorder, tcs));
            
            // Returns only when CloseDialog completes this source for this control.
            await tcs.Task;
        }

        public void CloseDialog(DialogControlBase userControl)
        {
            // A control that is not open gives index -1, so the next line throws
            // ArgumentOutOfRangeException.
            int index = mDialogs.FindIndex(r => r.UserControl == userControl);
            DialogHostRecord record = mDialogs[index];
            
            mContainer.Children.Remove(record.Container);
            // Frees the control from its border, so the same dialog can be shown again.
            record.UserControlBorder.Child = null;
            mDialogs.RemoveAt(index);
            
            // The record is already removed here, so code resuming from ShowDialogAsync finds the
            // list without this dialog.
            record.TaskCompletionSource.SetResult(true);
            
            if (mDialogs.Count > 0)
            {
                // The dialog now last in the list becomes active again, with its highlight
                // restored and focus moved to it.
                mDialogs[mDialogs.Count - 1].UserControlBorder.BorderBrush = ActiveDialogBorderBrush;
                mDialogs[mDialogs.Count - 1].UserControl.Focus();
            }
        }
    }

    
    /// <summary>
    /// Ties a shown control to its backdrop border, its highlight border and the completion source
    /// that ShowDialogAsync awaits.
    /// </summary>
    internal class DialogHostRecord
    {
        internal DialogHostRecord(UserControl userControl, Border container, Border userControlBorder, 
            TaskCompletionSource<bool> taskCompletionSource)
        {
            UserControl = userControl ?? throw new ArgumentNullException(nameof(userControl));
            Container = container ?? throw new ArgumentNullException(nameof(container));
            UserControlBorder = userControlBorder ?? throw new ArgumentNullException(nameof(userControlBorder));
            TaskCompletionSource = taskCompletionSource ?? throw new ArgumentNullException(nameof(taskCompletionSource));
        }
        
        internal UserControl UserControl { get; }
        internal Border Container { get; }
        internal Border UserControlBorder { get; }
        internal TaskCompletionSource<bool> TaskCompletionSource { get; }
    }
}
