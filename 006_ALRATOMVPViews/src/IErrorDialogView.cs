/*
 * Error dialog contracts showing a message with its stack trace; IErrorDialogView also keeps an
 * obsolete synchronous form.
 */
using System;
using System.Threading.Tasks;

namespace ALRATO.MVP.Views
{
	public interface IErrorDialogView
	{
		[Obsolete("Use Async")]
		void ShowError(string message, string stackTrace);

		Task ShowErrorAsync(string message, string stackTrace);
	}

	public interface IErrorDialogForm
	{
		Task ShowErrorAsync(string message, string stackTrace);
	}
}
