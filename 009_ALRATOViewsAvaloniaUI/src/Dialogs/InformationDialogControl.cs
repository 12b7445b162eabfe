/*
 * Information dialog shown inside a dialog host, with a single button. ShowMessageAsync sets the
 * button text, the title and the message, then awaits ShowDialogAsync. The await finishes when
 * either the button or the host's close button calls CloseView, and nothing is returned.
 */
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views;

namespace ALRATO.Views.AvaloniaUI.Dialogs
{
    public class InformationDialogControl : DialogControlBase, IInformationDialogView
    {
        private readonly TextBox mMessageBox;
        private readonly Button mOkButton;
        private string mMessageText = string.Empty;

        public InformationDialogControl()
        {
            InitializeComponent();
        }

        public InformationDialogControl(IDialogHost dialogHost)
            : base(dialogHost)
        {
            InitializeComponent();
            mMessageBox = this.FindControlEx<TextBox>("tbMessage");
            mOkButton = this.FindControlEx<Button>("bOk");
            // Hands the OK button to PrepareFocusedControl.
            PrepareFocusedControl(mOkButton);
        }

        /// <summary>
        /// The defaults give an "OK" button and an "Information" title; passing other values
        /// relabels both for this call only.
        /// </summary>
        public async Task ShowMessageAsync(string message, string buttonCaption = "OK", string caption = "Information")
        {
            mMessageText = message;
            mOkButton.Content = buttonCaption;
            SetTitle(caption, true);
            mMessageBox.Text = mMessageText;
            await ShowDialogAsync();
        }

        public void Close_Click(object sender, RoutedEventArgs e)
        {
            CloseView();
        }

        protected override void CloseButtonClicked()
        {
            base.CloseButtonClicked();
            CloseView();
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
