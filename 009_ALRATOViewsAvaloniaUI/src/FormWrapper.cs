/*
 * Tracks the main window and a stack of open modal forms, so each new dialog is parented to the
 * most recent one. It also offers blocking waits that run a nested dispatcher loop until a task
 * finishes. The first form shown becomes the main window and runs the dispatcher until it closes.
 * The async and blocking dialog paths both push the form when it opens and pop it afterwards.
 */
using System;
using System.Runtime.ExceptionServices;
using System.Threading;
using System.Threading.Tasks;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Threading;

namespace ALRATO.Views.AvaloniaUI
{
    public static class WindowExtension
    {
        [Obsolete("Use async")]
        public static void ShowDialogSync(this FormBase form)
        {
            if (FormBase.ParentWindow == null)
                form.ShowView();
            else
            {
                // The parent is read before the push, so the form never becomes its own parent.
                Task task = form.ShowDialog(FormBase.ParentWindow);
                // Pushed as ShowDialogAsync does, so dialogs opened from this one get it as their parent.
                FormBase.gParentDialogs.Push(form);
                
                var cts = new CancellationTokenSource();
                // The continuation runs whether the task succeeds, faults or is cancelled, so the
                // nested loop always stops.
                task.ContinueWith(_ => cts.Cancel());
                Dispatcher.UIThread.MainLoop(cts.Token);
                FormBase.gParentDialogs.Pop();
            }
        }
        
        [Obsolete("Use async")]
        public static TResult ShowDialogSync<TResult>(this Window window, Window parent)
        {
            Task<TResult> task = window.ShowDialog<TResult>(parent);
                
            var cts = new CancellationTokenSource();
            task.ContinueWith(_ => cts.Cancel());
            Dispatcher.UIThread.MainLoop(cts.Token);
            // A faulted task throws here as AggregateException, unlike WaitSync, which rethrows
            // the original exception.
            return task.Result;
        }

        /// <summary>
        /// Waits on a dialog's task in a nested dispatcher loop, as ShowDialogSync does.
        /// </summary>
        [Obsolete("Use async")]
        public static void WaitSync(this Task task)
        {
            var cts = new CancellationTokenSource();
            task.ContinueWith(_ => cts.Cancel());
            Dispatcher.UIThread.MainLoop(cts.Token);
            // Rethrows a faulted dialog's exception.
            task.GetAwaiter().GetResult();
        }

        [Obsolete("Use async")]
        public static TResult WaitSync<TResult>(this Task<TResult> task)
        {
            ((Task)task).WaitSync();
            // Reached only after success, because WaitSync has already thrown for a faulted or
            // cancelled task.
            return task.Result;
        }
    }
    
    public class FormBase : Window 
    {
        internal static readonly System.Collections.Generic.Stack<Window> gParentDialogs = 
            new System.Collections.Generic.Stack<Window>();
        
        public static Window gMainWindow;
        
        public static Application AppBuilder { get; set; }
        /// <summary>
        /// Topmost open dialog, or the main window when none is open; null before any form has been
        /// shown.
        /// </summary>
        public static Window ParentWindow => 
            gParentDialogs.Count != 0 ? gParentDialogs.Peek() : gMainWindow;

        public void ShowView()
        {
            Show();
            // Only the first form becomes main. It blocks here in the dispatcher loop until it
            // closes, then clears the slot so a later form can take it.
            if (gMainWindow == null)
            {
                gMainWindow = this;
                var closed = new System.Threading.CancellationTokenSource();
                Closed += (_, _) => closed.Cancel();
                Avalonia.Threading.Dispatcher.UIThread.MainLoop(closed.Token);
                gMainWindow = null;
            }
        }
        
        public async Task ShowDialogAsync()
        {
            if (gMainWindow == null)
                ShowView();
            else
            {
                var parent = ParentWindow;
                gParentDialogs.Push(this);
                await this.ShowDialog(parent);
                gParentDialogs.Pop();
            }
        }
        
        protected override void OnOpened(EventArgs e)
        {
            ThemeManager.SetStyle(this);
            base.OnOpened(e);
        }
    }
}
