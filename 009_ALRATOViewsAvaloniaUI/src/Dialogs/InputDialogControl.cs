/*
 * Text-input dialog shown inside a dialog host. ShowAsync fills the title, the prompt and the
 * starting text, then awaits ShowDialogAsync. It returns the box's text if OK closed the dialog,
 * or null if Cancel or the host's close button did. Every text change re-runs EnableControls, so
 * OK stays disabled while the input is blank unless blanks are allowed.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views;
using System;
using System.Threading.Tasks;

namespace ALRATO.Views.AvaloniaUI.Dialogs
{
    public class InputDialogControl : DialogControlBase, IInputDialogView
    {
        private readonly TextBox mInputBox;
        private readonly TextBlock mInputLabel;
        private readonly Button mOkButton;
        private bool mAllowEmpty;
        /// <summary>
        /// Set by the closing handler; ShowAsync reads it to choose between the text and null.
        /// </summary>
        private bool mIsOk;

        public InputDialogControl()
        {
            InitializeComponent();
        }

        public InputDialogControl(IDialogHost dialogHost)
            : base(dialogHost)
        {
            InitializeComponent();
            mInputLabel = this.FindControlEx<TextBlock>("laInput");
            mOkButton = this.FindControlEx<Button>("buttonOk");
            mInputBox = this.FindControlEx<TextBox>("tbInput");
            PrepareFocusedControl(mInputBox);
            mInputBox.SubscribeTextChanged((TextBox sender, string value) => EnableControls());
        }

        private void EnableControls()
        {
            // OK is enabled when the trimmed text is non-empty or mAllowEmpty is set. For example,
            // "  " with allowEmpty false disables OK, and with allowEmpty true enables it. A null
            // text counts as blank.
            mOkButton.IsEnabled = ((mInputBox.Text != null) && ((mInputBox.Text.Trim() != string.Empty)) || mAllowEmpty);
        }

        public async Task<string?> ShowAsync(string title, string message, string value, bool allowEmpty = false)
        {
            SetTitle(title, true);
            mInputLabel.Text = message;
            mInputBox.Text = value;
            mAllowEmpty = allowEmpty;
            // Called after mAllowEmpty is updated, because assigning Text above may have evaluated
            // the button with the previous setting.
            EnableControls();
            await ShowDialogAsync();
            // Returns the text as it stands at close, untrimmed.
            return mIsOk ? mInputBox.Text : null;
        }

        public void OkClick(object sender, RoutedEventArgs e)
        {
            mIsOk = true;
            CloseView();
        }

        public void CancelClick(object sender, RoutedEventArgs e)
        {
            mIsOk = false;
            CloseView();
        }

        protected override void CloseButtonClicked()
        {
            base.CloseButtonClicked();
            mIsOk = false;
            CloseView();
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
