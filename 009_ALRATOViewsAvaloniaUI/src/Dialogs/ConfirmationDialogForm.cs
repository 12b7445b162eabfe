/*
 * Confirmation dialog shown as its own window, with the same Yes/No/Cancel choice as the hosted
 * control. The show methods store the message and set whether Cancel is visible, then await
 * ShowDialogAsync. OnOpened copies the stored message into the text box once the window opens.
 * Each button handler records its choice and closes the window, and the awaiting method then
 * returns that result.
 */
using System;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views;

namespace ALRATO.Views.AvaloniaUI.Dialogs
{
    public class ConfirmationDialogForm : FormBase, IConfirmationDialogForm
    {
        private ALRATO.MVP.Views.ConfirmationDialogViewResult mDialogResult;
        /// <summary>
        /// Empty until a show method stores a message, so an opening with no message set shows
        /// blank text.
        /// </summary>
        private string mMessageText = string.Empty;
        private readonly TextBox mMessageBox;
        private readonly Button mCancelButton;

        public ConfirmationDialogForm()
        {
            InitializeComponent();
            mMessageBox = this.FindControlEx<TextBox>("tbMessage");
            mCancelButton = this.FindControlEx<Button>("cancelButton");
            mDialogResult = ConfirmationDialogViewResult.Cancel;
        }

        public async Task<ConfirmationDialogViewResult> ShowYesNoCancelDialogAsync(string message)
        {
            // The message is kept in a field rather than written straight to the box; OnOpened
            // applies it.
            mMessageText = message;
            ShowCancelButton(true);
            await ShowDialogAsync();
            return mDialogResult;
        }

        public async Task<bool> ShowYesNoDialogAsync(string message)
        {
            mMessageText = message;
            ShowCancelButton(false);
            await ShowDialogAsync();
            // Only Yes yields true; No or Cancel gives false.
            return (mDialogResult == ConfirmationDialogViewResult.Yes);
        }

        protected override void OnOpened(EventArgs e)
        {
            base.OnOpened(e);
            // Runs after the base handling, when the window has opened.
            mMessageBox.Text = mMessageText;
        }
        private void ShowCancelButton(bool showCancel)
        {
            mCancelButton.IsVisible = showCancel;
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public void YesClick(object sender, RoutedEventArgs e)
        {
            mDialogResult = ConfirmationDialogViewResult.Yes;
            Close();
        }

        public void NoClick(object sender, RoutedEventArgs e)
        {
            mDialogResult = ConfirmationDialogViewResult.No;
            Close();
        }

        public void CancelClick(object sender, RoutedEventArgs e)
        {
            mDialogResult = ConfirmationDialogViewResult.Cancel;
            Close();
        }
    }
}
