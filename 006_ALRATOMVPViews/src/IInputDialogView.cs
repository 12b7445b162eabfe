/*
 * Async text prompt returning the entered string; allowEmpty defaults to false.
 */
using System.Threading.Tasks;

namespace ALRATO.MVP.Views
{
	public interface IInputDialogView
	{
		Task<string> ShowAsync(string title, string text, string value, bool allowEmpty = false);
	}
}
