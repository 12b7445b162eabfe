/*
 * Error dialog shown inside a dialog host. ShowErrorAsync builds the text from the message and an
 * optional stack trace, puts it in the text box and awaits ShowDialogAsync. The await ends when
 * either the close button in the content or the host's close button calls CloseView.
 */
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views;

namespace ALRATO.Views.AvaloniaUI.Dialogs
{
    public class ErrorDialogControl : DialogControlBase, IErrorDialogView
    {
        private readonly TextBox mError;
        private string mErrorMessage = string.Empty;

        public ErrorDialogControl()
        {
            InitializeComponent();
        }

        public ErrorDialogControl(IDialogHost dialogHost)
            : base(dialogHost)
        {
            InitializeComponent();
            mError = this.FindControl<TextBox>("tbError");
            SetTitle("Error", true);
            this.PrepareFocusedControl<Button>("closeButton");
        }

        public async Task ShowErrorAsync(string message, string stackTrace)
        {
            mErrorMessage = message;
            // An empty stack trace leaves the message as it is. Otherwise the trace goes on a new
            // line: "Boom" with "at X" gives "Boom", a newline, then "Stack trace: at X".
            if (stackTrace != string.Empty)
                mErrorMessage += System.Environment.NewLine + "Stack trace: " + stackTrace;
            mError.Text = mErrorMessage;
            await ShowDialogAsync();
        }

        /// <summary>
        /// Blocks the caller until the async version completes, through WaitSync.
        /// </summary>
        [System.Obsolete("Use Async")]
        public void ShowError(string message, string stackTrace) => ShowErrorAsync(message, stackTrace).WaitSync();

        protected override void CloseButtonClicked()
        {
            base.CloseButtonClicked();
            CloseView();
        }
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public void Close_Click(object sender, RoutedEventArgs args)
        {
            CloseView();
        }
    }
}
