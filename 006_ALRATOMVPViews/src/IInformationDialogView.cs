/*
 * Async message box contract; button caption and title default to OK and Information.
 */
using System.Threading.Tasks;

namespace ALRATO.MVP.Views
{
	public interface IInformationDialogView
	{
		Task ShowMessageAsync(string message, string buttonCaption = "OK", string caption = "Information");
	}
}
