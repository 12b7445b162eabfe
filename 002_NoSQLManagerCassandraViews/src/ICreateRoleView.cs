/*
 * Declares the role dialog: name, password with confirmation, superuser and login flags, free-text
 * options, an edit-mode switch and a show-command button.
 */
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

namespace NoSQLManager.Cassandra.Views
{
	public interface ICreateRoleView : IDialogView
	{
		void SetEditMode(bool value);
		ITextViewControl RoleName { get; }
		ITextViewControl Password { get; }
		ITextViewControl ConfirmPassword { get; }
		ICheckViewControl IsSuperuser { get; }
		ICheckViewControl CanLogin { get; }
		ITextViewControl Options { get; }
		IButtonViewControl ShowCommand { get; }
	}
}
