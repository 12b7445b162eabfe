/*
 * Unregistered copy notice contract: shows license text, total and remaining trial days and a
 * freeware flag, with continue, quit, buy and license code buttons.
 */
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.MVP.Views
{
	public interface IUnregisteredCopyView
	{
		void ShowView();

		void CloseView();

		void SetCaption(string caption);

		void SetLicenseText(string text);
      
		void SetTrialDays(int trialDaysTotal, int trialDaysLeft);

		void SetFreeware(bool isFreeware);

		IButtonViewControl Continue { get; }

		IButtonViewControl Quit { get; }

		IButtonViewControl BuyNow { get; }

		IButtonViewControl EnterLicenseCode { get; }
	}
}
