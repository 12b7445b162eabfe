/*
 * Declares the user dialog: name, password with confirmation, superuser flag, an edit-mode switch
 * and a show-command button.
 */
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

namespace NoSQLManager.Cassandra.Views
{
	public interface ICreateUserView : IDialogView
	{
		void SetEditMode(bool value);

		ITextViewControl UserName { get; }
		ITextViewControl Password { get; }
		ITextViewControl ConfirmPassword { get; }
		ICheckViewControl Superuser { get; }

		IButtonViewControl ShowCommand { get; }
	}
}
