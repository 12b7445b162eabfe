/*
 * Dialog view for entering a license code. The constructor that takes a factory loads the XAML and
 * wraps the register, cancel and purchase buttons and the key text box in view controls. It then
 * asks the base to focus the key box. The parameterless constructor only loads the markup and
 * leaves every view control unset.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.Views.AvaloniaUI
{
    public class EnterLicenseCodeForm : DialogControlBase, IEnterLicenseCodeView
    {
        public EnterLicenseCodeForm()
        {
            InitializeComponent();
        }
        public EnterLicenseCodeForm(ViewControlFactory viewControlFactory, IDialogHost dialogHost) : base(dialogHost)
        {
            InitializeComponent();
            // Ok and Cancel are found with FindControl, which yields null for a missing name,
            // while the purchase button and key box go through FindControlEx and throw instead.
            Ok = viewControlFactory.Create(this.FindControl<Button>("bRegister"));
            Cancel = viewControlFactory.Create(this.FindControl<Button>("bCancel"));

            PurchaseButton = viewControlFactory.Create(this.FindControlEx<Button>("bPurchase"));
            var edKey = this.FindControlEx<TextBox>("edKey");
            LicenseCode = viewControlFactory.Create(edKey); 
            PrepareFocusedControl(edKey);
        }
        public void SetApplicationName(string name)
        {
            // Example: the name Foo gives the title Register Foo.
            SetTitle($"Register {name}", true);
        }

        public IButtonViewControl PurchaseButton { get; }

        public ITextViewControl LicenseCode { get; }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
