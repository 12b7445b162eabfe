/*
 * Runs the unregistered-copy dialog as a view that a presenter drives. The parameterless
 * constructor loads the XAML layout. The two-argument constructor then looks up named controls and
 * registers a dialog host helper in the container. It also wraps four buttons as view controls for
 * the presenter. The setters update the title, licence text and trial progress; the control fields
 * are assigned only by the two-argument constructor.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using System.IO;
using AvaloniaEdit;
using AvaloniaEdit.Highlighting;
using AvaloniaEdit.Highlighting.Xshd;
using System.Windows;

namespace ALRATO.Views.AvaloniaUI
{
    public class UnregisteredCopyForm : FormBase, IUnregisteredCopyView
    {
        readonly DialogHostHelper mDialogHost;
        readonly ProgressBar mProgressBar;
        readonly TextBox mTextBox;
        readonly TextBlock mDaysLeftBox;

        public UnregisteredCopyForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to this() so the XAML is loaded before FindControlEx looks controls up by name.
        /// Registering mDialogHost lets other components resolve IDialogHost as this form's helper.
        /// </summary>
        public UnregisteredCopyForm(IViewControlFactory viewControlFactory, DI.IDIContainer dIContainer) : this()
        {
            mDialogHost = new DialogHostHelper(this, this.FindControlEx<Grid>("mainGrid"));
            dIContainer.RegisterInstance<IDialogHost>(mDialogHost);

            mProgressBar = this.FindControlEx<ProgressBar>("progressBar");

            mTextBox = this.FindControlEx<TextBox>("textEdit");

            mDaysLeftBox = this.FindControlEx<TextBlock>("daysLeft");

            BuyNow = viewControlFactory.Create(this.FindControlEx<Button>("bPurchase"));
            EnterLicenseCode = viewControlFactory.Create(this.FindControlEx<Button>("bEnterCode"));
            Continue = viewControlFactory.Create(this.FindControlEx<Button>("bClose"));
            Quit = viewControlFactory.Create(this.FindControlEx<Button>("bQuit"));
        }

        public void CloseView()
        {
            Close();
        }

        public void SetCaption(string caption)
        {
            Title = caption;
        }

        public void SetFreeware(bool isFreeware)
        {
        }

        public void SetLicenseText(string text)
        {
            mTextBox.Text = text;
        }

        /// <summary>
        /// The bar shows days used. For example, total 30 and left 10 give Maximum 30, Value 20 and
        /// the text "10 day(s) left". A total of 0 hides the bar and clears the text.
        /// </summary>
        public void SetTrialDays(int trialDaysTotal, int trialDaysLeft)
        {
            // Only a positive total shows the bar. A negative total hides it but still runs the
            // else branch.
            mProgressBar.IsVisible = trialDaysTotal > 0;

            if (trialDaysTotal == 0)
            {
                mDaysLeftBox.Text = string.Empty;
            }
            else
            {
                mProgressBar.Maximum = trialDaysTotal;
                mProgressBar.Value = trialDaysTotal - trialDaysLeft;
                mDaysLeftBox.Text = $"{trialDaysLeft} day(s) left";
            }
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public ALRATO.MVP.Views.ViewControl.IButtonViewControl BuyNow { get; }

        public ALRATO.MVP.Views.ViewControl.IButtonViewControl EnterLicenseCode { get; }

        public ALRATO.MVP.Views.ViewControl.IButtonViewControl Continue { get; }

        public ALRATO.MVP.Views.ViewControl.IButtonViewControl Quit { get; }
    }
}
