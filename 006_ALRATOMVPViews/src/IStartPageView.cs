/*
 * Start page window contract: the presenter sets HTML or a URL, product and registration labels,
 * link buttons and the list of recent windows.
 */
using System.Collections.Generic;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;

namespace ALRATO.MVP.Views
{
	/// <summary>
	/// Both events pass the StartPageViewRecentWindow the user acted on: one to reopen it, the
	/// other to flip its pinned state.
	/// </summary>
	public delegate void StartPageViewOpenRecentDelegate(StartPageViewRecentWindow recentWindow);
	public delegate void StartPageViewTogglePinnedDelegate(StartPageViewRecentWindow recentWindow);

	public interface IStartPageView : IWindowView
	{
		void SetHtml(string html);
		void SetUrl(string url);
		void SetRecentWindow(IEnumerable<StartPageViewRecentWindow> recentWindows);

		ILabelViewControl ProductVer { get; }
		ILabelViewControl RegisteredTo { get; }
		ILabelViewControl RegName { get; }

		IButtonViewControl RegisterServer { get; }
		IButtonViewControl ProductHomePage { get; }
		IButtonViewControl TechnicalSupport { get; }
		IButtonViewControl FeatureRequest { get; }
		IButtonViewControl Purchase { get; }

		event StartPageViewOpenRecentDelegate OnOpenRecent;
		event StartPageViewTogglePinnedDelegate OnTogglePinned;
	}
}
