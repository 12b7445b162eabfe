/*
 * About dialog contract: the presenter sets the title and fills label controls with application,
 * version and registration details.
 */
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.MVP.Views
{
	public interface IAboutView : IDialogView
	{
		void SetTitle(string caption);

		ILabelViewControl ApplicationName { get; }
		ILabelViewControl CompanyWebSite { get; }
		ILabelViewControl ProductHomePage { get; }
		ILabelViewControl VersionType { get; }
		ILabelViewControl VersionNumber { get; }
		ILabelViewControl RegType { get; }
		ILabelViewControl RegUserName { get; }
		ILabelViewControl RegAdditionalInfo { get; }
	}
}
