/*
 * Avalonia form for editing a Cassandra user-defined type through the IUserTypeEditorView
 * interface. It loads its XAML layout, binds a UserTypeEditorDataModel as DataContext, and wraps
 * the XAML buttons and text fields in view controls produced by a factory. The caller drives the
 * field list and the active tab through the view's methods and properties. The form reports tab
 * and grid-selection changes back through two events. Two lock fields keep those events silent
 * while the code itself changes the tab or the grid, so the listener does not get echoes of its
 * own updates.
 */
using System;
using System.Collections.Generic;
using System.Drawing;
using System.Linq;
using NoSQLManager.Cassandra.Views;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Interactivity;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.Views.AvaloniaUI;

namespace Cassandra.AvaloniaUI
{
	public class UserTypeEditorForm : ChildFormBase, IUserTypeEditorView
    {
        private DataGrid mColumnsGrid;
        private TabControl mTabControl;
        private TabItem mPropertiesPage;
        private TabItem mCqlPage;

        /// <summary>
        /// True while the constructor loads the XAML or the ActivePage setter changes the tab, so
        /// TabControl_SelectedPageChanged does not raise OnActivePageChanged for those changes.
        /// </summary>
        private bool mLockActivePageChangeEvent;
        /// <summary>
        /// A counter rather than a bool, so locks can nest. Each mutating method increments it
        /// before touching the grid and decrements it afterwards, and ColumnsGrid_SelectionChanged
        /// stays silent while it is above zero.
        /// </summary>
        private int mLockSelectedColumnChangeEvent;
        private readonly WaitControl mWaitPanel;
        private ErrorControl mDataErrorPanel;
        
        public UserTypeEditorForm()
        {
            // Loading the XAML can select the first tab and fire the page-changed handler; the
            // lock keeps that from reaching OnActivePageChanged during construction.
            mLockActivePageChangeEvent = true;

            InitializeComponent();

            mLockActivePageChangeEvent = false;

            // Lookups use the names given in the XAML and only work after InitializeComponent has
            // loaded it.
            mColumnsGrid = this.FindControlEx<DataGrid>("columnsGrid");
            mTabControl = this.FindControlEx<TabControl>("mainTabControl");
            mPropertiesPage = this.FindControlEx<TabItem>("propertiesPage");
            mCqlPage = this.FindControlEx<TabItem>("cqlPage");

            DataModel = new UserTypeEditorDataModel();

            // Bindings in the XAML resolve against the data model, so changes to DataModel.Columns
            // appear in the grid.
            DataContext = DataModel;

            mDataErrorPanel = new ErrorControl
            {
                Width = 500,
                Height = 100,
                HorizontalAlignment = Avalonia.Layout.HorizontalAlignment.Center,
				VerticalAlignment = Avalonia.Layout.VerticalAlignment.Center
			};
		}

        /// <summary>
        /// Chains to the parameterless constructor first, because the buttons and fields looked up
        /// here exist only after the XAML is loaded.
        /// </summary>
        public UserTypeEditorForm(IViewControlFactory viewControlFactory)
            : this()
        {
            RefreshControl = viewControlFactory.Create(this.FindControlEx<Button>("refreshButton"));
            ApplyControl = viewControlFactory.Create(this.FindControlEx<Button>("applyChangesButton"));

            AddFieldControl = viewControlFactory.Create(this.FindControlEx<Button>("addColumnButton"));
            EditFieldControl = viewControlFactory.Create(this.FindControlEx<Button>("editColumnButton"));
            DeleteFieldControl = viewControlFactory.Create(this.FindControlEx<Button>("deleteColumnButton"));
            

            UserTypeNameControl = viewControlFactory.Create(this.FindControlEx<TextBox>("udfName"), this.FindControlEx<TextBlock>("udfNameLabel"));
            // The CQL editor has no label control, so null is passed in place of one.
            CQLControl = viewControlFactory.Create(this.FindControlEx<CqlEditorControl>("cqlEditor"), null);

            mColumnsGrid.CreateContextMenu(new List<ContextMenuItem>
            {
                new ContextMenuItem
                {
                    // The menu entries use the same view controls as the toolbar buttons, so a
                    // menu click goes through the same command as the matching button.
                    Command = AddFieldControl,
                    Caption = "Add new column",
                    Image = CassandraImageLoader.GetAvaloniaImage("TableEditor/column_add.png"),
                },
                new ContextMenuItem
                {
                    Command = EditFieldControl,
                    Caption = "Edit column",
                    Image = CassandraImageLoader.GetAvaloniaImage("TableEditor/column_edit.png"),
                },
                new ContextMenuItem
                {
                    Command = DeleteFieldControl,
                    Caption = "Delete column",
                    Image = CassandraImageLoader.GetAvaloniaImage("TableEditor/column_remove.png"),
                },
            });
        }

        public IButtonViewControl ShowOptions { get; }

        public IEnumerable<UserTypeEditorViewField> Fields
        {
            get => DataModel.Columns;
            // Clearing and refilling the grid would raise selection changes for each step; the
            // counter keeps them from reaching OnSelectedFieldChanged.
            set
            {
                mLockSelectedColumnChangeEvent++;
                DataModel.Columns.Clear();

                foreach (var column in value)
                    DataModel.Columns.Add(column);

                mLockSelectedColumnChangeEvent--;
            }
        }

        public IButtonViewControl RefreshControl { get; }
        public IButtonViewControl ApplyControl { get; }
        public IButtonViewControl AddFieldControl { get; }
        public IButtonViewControl EditFieldControl { get; }
        public IButtonViewControl DeleteFieldControl { get; }
        public ITextViewControl UserTypeNameControl { get; }
        public ITextViewControl CQLControl { get; }

        public UserTypeEditorViewPage ActivePage
        {
            get
            {
                // Maps the selected tab back to the page enum; any other selection, such as none,
                // throws.
                if (mTabControl.SelectedItem == mPropertiesPage)
                    return UserTypeEditorViewPage.Properties;
                else if (mTabControl.SelectedItem == mCqlPage)
                    return UserTypeEditorViewPage.CQL;

                throw new ArgumentOutOfRangeException();
            }
            set
            {
                TabItem tabPage;
                switch (value)
                {
                    case UserTypeEditorViewPage.Properties:
                        tabPage = mPropertiesPage;
                        break;
                    case UserTypeEditorViewPage.CQL:
                        tabPage = mCqlPage;
                        break;

                    default:
                        throw new ArgumentOutOfRangeException();
                }

                // Assigning only when the tab differs avoids a needless selection change, and the
                // lock keeps the assignment from being reported as a user page change.
                if (mTabControl.SelectedItem != tabPage)
                {
                    mLockActivePageChangeEvent = true;
                    mTabControl.SelectedItem = tabPage;
                    mLockActivePageChangeEvent = false;
                }
            }
        }
        
        public void AddField(UserTypeEditorViewField column)
        {
            mLockSelectedColumnChangeEvent++;
            DataModel.Columns.Add(column);
            mLockSelectedColumnChangeEvent--;
        }

        public void ChangeField(UserTypeEditorViewField column, string oldName)
        {
            // Looked up by the old name so a rename can be applied. The new values are copied into
            // the existing item, which keeps the same object in the grid. Unlike the other
            // mutators, this method does not raise the selection lock.
            var columnToChange = DataModel.Columns.FirstOrDefault(c => c.Name == oldName);
            column.AcceptTo(columnToChange);
        }

        public void RemoveField(string columnName)
        {
            mLockSelectedColumnChangeEvent++;
            try
            {
                // Removes the first field whose name matches; the lock keeps the resulting
                // selection change silent.
                var columnToRemove = DataModel.Columns.FirstOrDefault(c => c.Name == columnName);
                DataModel.Columns.Remove(columnToRemove);
            }
            finally
            {
                mLockSelectedColumnChangeEvent--;
            }
        }

        public void SetSelectedField(string columnName)
        {
            mLockSelectedColumnChangeEvent++;
            try
            {
                // An unknown name yields null, and that null is assigned as the grid's selection.
                var columnToSelect = DataModel.Columns.FirstOrDefault(c => c.Name == columnName);
                mColumnsGrid.SelectedItem = columnToSelect;
            }
            finally
            {
                mLockSelectedColumnChangeEvent--;
            }
        }

        public void SetUserTypes(ICollection<string> userTypes)
        {
        }

        protected override Bitmap GetGlyph()
        {
            // Icon image for this form, loaded from the Cassandra image resources.
            return CassandraImageLoader.GetImage("UserType_editor.png");
        }


        public event UserTypeEditorViewPageChanged OnActivePageChanged;
        public event UserTypeEditorViewSelectedFieldChanged OnSelectedFieldChanged;

        internal UserTypeEditorDataModel DataModel { get; }

        private void TabControl_SelectedPageChanged(object sender, SelectionChangedEventArgs e)
        {
            // Forwards tab changes to the listener unless the code itself made them.
            if (!mLockActivePageChangeEvent)
                OnActivePageChanged?.Invoke();
        }

        private void ColumnsGrid_DoubleTapped(object sender, Avalonia.Input.TappedEventArgs e)
        {
            // A double tap acts as a click on Edit, but only when the edit control is enabled.
            if (EditFieldControl.Enabled)
                EditFieldControl.Click();
        }

        private void ColumnsGrid_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            // A positive count means the code is changing the grid, so the change is not reported.
            if (mLockSelectedColumnChangeEvent > 0)
                return;

            // When the user clears the selection, SelectedItem is null and a null name is reported.
            var viewColumn = (UserTypeEditorViewField)mColumnsGrid.SelectedItem;
            OnSelectedFieldChanged?.Invoke(viewColumn?.Name);
        }

        /// <summary>
        /// Loads the XAML markup that belongs to this class; every FindControlEx call depends on it
        /// having run.
        /// </summary>
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
