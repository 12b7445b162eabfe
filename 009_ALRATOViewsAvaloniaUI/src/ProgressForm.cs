/*
 * Shows the progress of a running process as a dialog with a title, an append-only message log and
 * a single button. The setters can be called from any thread: each one runs directly when it has
 * UI-thread access and otherwise posts itself to the Avalonia dispatcher, so all control changes
 * happen on the UI thread. SetStopping and SetFinished switch the button to "Close", disabling it
 * while aborting and enabling it once finished. The click handler only raises OnClose.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using ALRATO.MVP.ProcessModel.View;
using System;
using System.Threading;
using System.Threading.Tasks;

namespace ALRATO.Views.AvaloniaUI
{
    public class ProgressForm : DialogControlBase, IProgressView
    {
        public event NotifyEvent OnClose;

        /// <summary>
        /// Loads only the XAML and leaves the control fields unset, so the other members need the
        /// dialogHost constructor.
        /// </summary>
        public ProgressForm() => InitializeComponent();

        public ProgressForm(IDialogHost dialogHost) : base(dialogHost)
        {
            InitializeComponent();
            mFormThread = Thread.CurrentThread.ManagedThreadId;
            mStopButton = this.FindControl<Button>("buStop");
            mMessagesTextBox = this.FindControl<TextBox>("edMessages");
            SetTitle("Please wait...", false);
        }

        public async Task ShowView(bool allowAbort)
        {
            // With allowAbort true the button reads "Cancel", otherwise "Stop".
            mStopButton.Content = allowAbort ? "Cancel" : "Stop" ;
            await ShowDialogAsync();
        }

        public void SetStatusMessage(string message, bool isWarning)
        {
            // Off the UI thread the call is re-posted with the same arguments, so it runs later
            // and not before this method returns.
            if (Dispatcher.UIThread.CheckAccess())
            {
                if (isWarning == false)
                    AppendMessage(message);
                else
                    AppendError(message);
            }
            else
            {
                Dispatcher.UIThread.Post(() => { SetStatusMessage(message, isWarning); }, DispatcherPriority.Normal);
            }
        }

        public void SetError(Exception e)
        {
            if (Dispatcher.UIThread.CheckAccess())
            {
                // mError keeps the "Error" title in place when SetFinished runs later.
                mError = true;
                SetTitle("Error", true);
                AppendError(e.Message);
            }
            else
            {
                Dispatcher.UIThread.Post(() => { SetError(e); }, DispatcherPriority.Normal);
            }
        }

        public void SetStopping()
        {
            if (Dispatcher.UIThread.CheckAccess())
            {
                AppendMessage("Please wait while process aborting...");
                mStopButton.Content = "Close";
                // The button stays disabled until SetFinished enables it again.
                mStopButton.IsEnabled = false;
            }
            else
            {
                Dispatcher.UIThread.Post(() => { SetStopping(); }, DispatcherPriority.Normal);
            }
        }

        public void SetFinished()
        {
            if (Dispatcher.UIThread.CheckAccess())
            {
                mStopButton.Content = "Close";
                mStopButton.IsEnabled = true;
                // For example, SetError followed by SetFinished leaves the title "Error"; without
                // an error it becomes "Completed".
                if (!mError)
                    SetTitle("Completed", true);
            }
            else
            {
                Dispatcher.UIThread.Post(() => { SetFinished(); }, DispatcherPriority.Normal);
            }
        }

        private void AppendMessage(string message)
        {
            // Each message takes one line of the log, and the box is then scrolled down so the
            // newest line stays in view.
            mMessagesTextBox.Text += message + "\n";
            mMessagesTextBox.ScroolDown();
        }

        private void AppendError(string errorMessage)
        {
            mMessagesTextBox.Text += errorMessage + "\n";
            mMessagesTextBox.ScroolDown();
        }

        /// <summary>
        /// Raises OnClose whatever the button currently says, whether that is Stop, Cancel or
        /// Close.
        /// </summary>
        private void StopButtonClick(object sender, Avalonia.Interactivity.RoutedEventArgs e) => OnClose?.Invoke();

        private void InitializeComponent() => AvaloniaXamlLoader.Load(this);

        private readonly int mFormThread;
        private readonly Button mStopButton;
        private readonly TextBox mMessagesTextBox;
        /// <summary>
        /// Set only by SetError and never cleared, so one error marks the whole run.
        /// </summary>
        private bool mError;
    }
}
