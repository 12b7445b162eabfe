/*
 * Dialog contract with setters for a message, the application name, and purchase and features
 * pages.
 */
namespace ALRATO.MVP.Views
{
	public interface INotFreewareFeatureView : IDialogView
	{
		void SetMessage(string value);

		void SetApplicationName(string value);

		void SetPurchasePage(string value);

		void SetFeaturesPage(string value);
	}
}
