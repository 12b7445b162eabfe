/*
 * Avalonia dialog for entering a user's name, a password typed twice and a superuser flag, with
 * buttons to confirm, cancel or show the command. The constructor loads the markup, finds each
 * control by its markup name and wraps it through the view control factory, so a caller works with
 * the view interface's controls instead of Avalonia types.
 */
using NoSQLManager.Cassandra.Views;
using ALRATO.DI;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.Views.AvaloniaUI;
using Avalonia.Markup.Xaml;
using AC = Avalonia.Controls;

namespace Cassandra.AvaloniaUI
{
    public class CreateUserForm : DialogControlBase, ICreateUserView
    {
        private readonly AC.TextBox mUserNameBox;

        /// <summary>
        /// Only loads the markup, so mUserNameBox and every view control property stay null.
        /// </summary>
        public CreateUserForm()
            : base()
        {
            InitializeComponent();
        }

        //--------------------------------------------------------------------------

        public CreateUserForm(IViewControlFactory viewControlFactory, IDialogHost dialogHost)
            : base(dialogHost)
        {
            // The markup must load first, because the named controls only exist to be found
            // afterwards.
            InitializeComponent();

            // Kept in a field so the same box can receive focus and also be wrapped together with
            // its label.
            mUserNameBox = this.FindControlEx<AC.TextBox>("userNameBox");

            this.PrepareFocusedControl(mUserNameBox);

            UserName = viewControlFactory.Create(mUserNameBox,
                this.FindControlEx<AC.TextBlock>("userNameLabel"));

            Password = viewControlFactory.Create(this.FindControlEx<AC.TextBox>("passwordBox"));

            ConfirmPassword = viewControlFactory.Create(this.FindControlEx<AC.TextBox>("confirmPasswordBox"));

            Superuser = viewControlFactory.Create(this.FindControlEx<AC.CheckBox>("superuserBox"));

            Ok = viewControlFactory.Create(this.FindControlEx<AC.Button>("okButton"));

            Cancel = viewControlFactory.Create(this.FindControlEx<AC.Button>("cancelButton"));

            //---

            ShowCommand = viewControlFactory.Create(this.FindControlEx<AC.Button>("showCqlButton"));
        }

        public void SetEditMode(bool editMode)
        {
            // For example, true gives the title "Edit User" and false gives "New User".
            SetTitle(editMode ? "Edit User" : "New User");
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public ITextViewControl UserName { get; }

        public ITextViewControl Password { get; }

        public ITextViewControl ConfirmPassword { get; }

        public ICheckViewControl Superuser { get; }

        public IButtonViewControl ShowCommand { get; }
    }
}
