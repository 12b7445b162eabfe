/*
 * Confirmation dialog shown inside a dialog host: a message with Yes, No and an optional Cancel
 * button, whose choice is returned to an awaiting caller. Each show method sets whether Cancel is
 * visible and fills the message, then awaits ShowDialogAsync. The click handlers record the choice
 * in mDialogResult and call CloseView, which lets that await finish so the show method can return
 * the recorded result. The host-aware constructor looks up the named XAML parts and sets Cancel as
 * the starting result, while the parameterless one only loads the XAML.
 */
using Avalonia.Interactivity;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views;
using System;

namespace ALRATO.Views.AvaloniaUI.Dialogs
{
    public class ConfirmationDialogControl : DialogControlBase, IConfirmationDialogView
    {
        /// <summary>
        /// Holds the last choice made; it starts as Cancel and each button handler overwrites it.
        /// </summary>
        private ALRATO.MVP.Views.ConfirmationDialogViewResult mDialogResult;
        private readonly TextBox mMessageBox;
        private readonly Button mCancelButton;

        public ConfirmationDialogControl()
        {
            InitializeComponent();
        }

        public ConfirmationDialogControl(IDialogHost dialogHost)
            : base(dialogHost)
        {
            InitializeComponent();
            mMessageBox = this.FindControlEx<TextBox>("tbMessage");
            mCancelButton = this.FindControlEx<Button>("cancelButton");
            mDialogResult = ConfirmationDialogViewResult.Cancel;
            SetTitle("Confirmation", true);
            // Hands the Cancel button to PrepareFocusedControl.
            PrepareFocusedControl(mCancelButton);
        }

        public async Task<ConfirmationDialogViewResult> ShowYesNoCancelDialogAsync(string message)
        {
            ShowCancelButton(true);
            mMessageBox.Text = message;
            await ShowDialogAsync();
            return mDialogResult;
        }

        public async Task<bool> ShowYesNoDialogAsync(string message)
        {
            ShowCancelButton(false);
            mMessageBox.Text = message;
            await ShowDialogAsync();
            // Only Yes gives true; No, Cancel or closing the host all give false.
            return (mDialogResult == ConfirmationDialogViewResult.Yes);
        }

        /// <summary>
        /// Blocks the caller until the async version completes, through WaitSync.
        /// </summary>
        [Obsolete("Use Async")]
        public ConfirmationDialogViewResult ShowYesNoCancelDialog(string message) => ShowYesNoCancelDialogAsync(message).WaitSync();

        [Obsolete("Use Async")]
        public bool ShowYesNoDialog(string message) => ShowYesNoDialogAsync(message).WaitSync();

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
            CloseView();
        }

        public void NoClick(object sender, RoutedEventArgs e)
        {
            mDialogResult = ConfirmationDialogViewResult.No;
            CloseView();
        }

        public void CancelClick(object sender, RoutedEventArgs e)
        {
            mDialogResult = ConfirmationDialogViewResult.Cancel;
            CloseView();
        }

        /// <summary>
        /// Closing from the host's close button counts as Cancel, the same as pressing the Cancel
        /// button.
        /// </summary>
        protected override void CloseButtonClicked()
        {
            base.CloseButtonClicked();
            mDialogResult = ConfirmationDialogViewResult.Cancel;
            CloseView();
        }
    }
}
