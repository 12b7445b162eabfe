/*
 * License entry dialog with a code text control, a purchase button and a settable application
 * name.
 */
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.MVP.Views
{
    public interface IEnterLicenseCodeView : IDialogView
    {
        void SetApplicationName(string name);

        IButtonViewControl PurchaseButton { get; }

        ITextViewControl LicenseCode { get; }
    }
}
