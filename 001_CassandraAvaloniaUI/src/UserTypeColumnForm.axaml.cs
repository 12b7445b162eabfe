/*
 * Avalonia dialog for entering a name and type for a user-type column. The constructor used with a
 * factory loads the markup, looks up named controls, and wraps them into the view controls that
 * IUserTypeColumnView exposes. SetEditMode switches the dialog title between editing and creating.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ALRATO.Views.AvaloniaUI;
using NoSQLManager.Cassandra.Views;
using System.Collections.Generic;
using ALRATO.MVP.Views.ViewControl;

namespace Cassandra.AvaloniaUI
{
    public class UserTypeColumnForm : DialogControlBase, IUserTypeColumnView
    {
        private bool mEditMode;
        private readonly TextBox mColumnName;

        /// <summary>
        /// Only loads the markup; the wrapped view-control properties stay unset on instances built
        /// this way.
        /// </summary>
        public UserTypeColumnForm()
        {
            InitializeComponent();
        }

        public UserTypeColumnForm(IViewControlFactory viewControlFactory, IDialogHost dialogHost)
            : base(dialogHost)
        {
            // Must run before the FindControlEx lookups, because the named controls exist only
            // after the markup is loaded.
            InitializeComponent();

            mColumnName = this.FindControlEx<TextBox>("nameBox");
            // The name box is registered as the control to receive focus.
            PrepareFocusedControl(mColumnName);

            // The name text is wrapped together with its label.
            ColumnName = viewControlFactory.Create(mColumnName, this.FindControlEx<TextBlock>("nameLabel"));
            ColumnType = viewControlFactory.Create(this.FindControlEx<TextBox>("typeBox"));
            AddAndContinueCommand = viewControlFactory.Create(this.FindControlEx<Button>("addAndContinueButton"));
            Ok = viewControlFactory.Create(this.FindControlEx<Button>("okButton"));
            Cancel = viewControlFactory.Create(this.FindControlEx<Button>("cancelButton"));
        }

        public void SetEditMode(bool editMode)
        {
            mEditMode = editMode;
            // The title follows the flag: true gives "Edit Column" and false gives "New Column".
            SetTitle(mEditMode ? "Edit Column" : "New Column", true);
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public IButtonViewControl AddAndContinueCommand { get; }

        public ITextViewControl ColumnName { get; }

        public ITextViewControl ColumnType { get; }

        public void SetFieldTypes(IEnumerable<string> fieldTypes)
        {
        }
    }
}
