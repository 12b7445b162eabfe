/*
 * Information dialog contract that can be shown and closed, with settable message and caption
 * text.
 */
using System;

namespace ALRATO.MVP.Views
{
	public interface IInformationDialogExView
	{
		[Obsolete("Use Async")]
		void Show(string message, string buttonCaption = "OK", string caption = "Information");
		void Close();

		string Message { get; set; }
		string Caption { get; set; }
	}
}
