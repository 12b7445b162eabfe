/*
 * Error dialog shown as its own window. ShowErrorAsync joins the message and any non-empty stack
 * trace, shows the result in the text box and awaits ShowDialogAsync, which completes once
 * OnCloseClick closes the window.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views;

namespace ALRATO.Views.AvaloniaUI.Dialogs
{
    public class ErrorDialogForm : FormBase, IErrorDialogForm
    {
        private readonly TextBox mError;

        public ErrorDialogForm()
        {
            InitializeComponent();
            mError = this.FindControl<TextBox>("tbError");
        }

        public async Task ShowErrorAsync(string message, string stackTrace)
        {
            // Adds the trace on a new line after "Stack trace: " only when the trace is not an
            // empty string.
            if (stackTrace != string.Empty)
                message += Environment.NewLine + "Stack trace: " + stackTrace;
            mError.Text = message;
            await ShowDialogAsync();
        }

        public void OnCloseClick(object sender, RoutedEventArgs e)
        {
            Close();
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
