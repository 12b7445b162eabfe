/*
 * Builds the create-or-edit role dialog: it loads its XAML layout, looks up the named controls and
 * wraps each in a view control from the factory. Presenter code then works through the
 * ICreateRoleView properties rather than the Avalonia widgets. The parameterless constructor only
 * loads the layout, so every property it leaves unset stays null.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.Views.AvaloniaUI;
using NoSQLManager.Cassandra.Views;

namespace Cassandra.AvaloniaUI {
	public class CreateRoleForm : DialogControlBase, ICreateRoleView {
		public CreateRoleForm() {
			this.InitializeComponent();
		}

		public CreateRoleForm(IViewControlFactory viewControlFactory, IDialogHost dialogHost)
			:base(dialogHost) {
			// The XAML must be loaded first, because the FindControlEx lookups below search the
			// controls that loading creates.
			this.InitializeComponent();

			TextBox RoleNameEdit = this.FindControlEx<TextBox>("roleNameBox");
			PrepareFocusedControl(RoleNameEdit);

			// Only the role name is paired with a label control; the password and options controls
			// get null instead.
			RoleName = viewControlFactory.Create(RoleNameEdit, this.FindControlEx<TextBlock>("roleNameLabel"));
			Password = viewControlFactory.Create(this.FindControlEx<TextBox>("passwordBox"), null);
			ConfirmPassword = viewControlFactory.Create(this.FindControlEx<TextBox>("confirmPasswordBox"), null);
			IsSuperuser = viewControlFactory.Create(this.FindControlEx<CheckBox>("superuserBox"));
			CanLogin = viewControlFactory.Create(this.FindControlEx<CheckBox>("canLoginBox"));
			Options = viewControlFactory.Create(this.FindControlEx<CqlEditorControl>("optionsBox"), null);
			Ok = viewControlFactory.Create(this.FindControlEx<Button>("okButton"));
			Cancel = viewControlFactory.Create(this.FindControlEx<Button>("cancelButton"));
			ShowCommand = viewControlFactory.Create(this.FindControlEx<Button>("showCqlButton"));
		}

		public ITextViewControl RoleName { get; }

		public ITextViewControl Password { get; }

		public ITextViewControl ConfirmPassword { get; }

		public ICheckViewControl IsSuperuser { get; }

		public ICheckViewControl CanLogin { get; }

		public ITextViewControl Options { get; }

		public IButtonViewControl ShowCommand { get; }

		private void InitializeComponent() {
			AvaloniaXamlLoader.Load(this);
		}

		/// <summary>
		/// Passing true gives the title "Edit Role", and false gives "New Role".
		/// </summary>
		public void SetEditMode(bool editMode) {
			this.SetTitle(editMode ? "Edit Role" : "New Role", true);
		}
	}
}
