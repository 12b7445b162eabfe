/*
 * Defines the Avalonia options dialog behind the Cassandra options view interface. The main
 * constructor loads the XAML markup, finds the named controls, and wraps each in a view-control
 * object from the supplied factory; a presenter works with those wrappers rather than the raw
 * controls. The page list on the left drives the tab control: whenever the list's selected index
 * changes, the tab with the same index is shown. Pages are chosen either by the user clicking the
 * list or through OpenAtPage.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;
using ALRATO.Views.AvaloniaUI;
using NoSQLManager.Cassandra.Views;

namespace Cassandra.AvaloniaUI
{
    public class CassandraOptionsForm : DialogControlBase, ICassandraOptionsView
    {
        /// <summary>
        /// Held here rather than wrapped by the factory, because the list selection, tab switching
        /// and the two radio buttons are handled inside this class.
        /// </summary>
        readonly ListBox mTreeList;
        readonly TabControl mTabControl;
        readonly RadioButton mConfigurationForAllUsers;
        readonly RadioButton mConfigurationForCurrentUser;

        /// <summary>
        /// Only loads the markup; the readonly fields and view-control properties stay null with
        /// this constructor.
        /// </summary>
        public CassandraOptionsForm()
        {
            InitializeComponent();
        }

        public CassandraOptionsForm(IViewControlFactory viewControlFactory, IDialogHost dialogHost) : base(dialogHost)
        {
            // Must come before every FindControlEx call, since the named controls exist only after
            // the markup is loaded.
            AvaloniaXamlLoader.Load(this);

            SetTitle("Options", true);

            mConfigurationForAllUsers = this.FindControlEx<RadioButton>("configurationForAllUsers");
            mConfigurationForCurrentUser = this.FindControlEx<RadioButton>("configurationForCurrentUser");

            mTreeList = this.FindControlEx<ListBox>("treeList");
            mTabControl = this.FindControlEx<TabControl>("tabControl");

            // Copies the list's new SelectedIndex straight into the tab control, so list items and
            // tabs must be in the same order and count.
            mTreeList.GetPropertyChangedObservable(SelectingItemsControl.SelectedIndexProperty).Subscribe(
                new Avalonia.Reactive.AnonymousObserver<AvaloniaPropertyChangedEventArgs>(value => mTabControl.SelectedIndex = (int)value.NewValue));

            ConfirmExit = viewControlFactory.Create(this.FindControlEx<CheckBox>("confirmExit"));
            ShowStartPageAtStartup = viewControlFactory.Create(this.FindControlEx<CheckBox>("showStartPageAtStartup"));
            ShowPasswordsOnInput = viewControlFactory.Create(this.FindControlEx<CheckBox>("showPasswordsOnInput"));
            VisualSkin = viewControlFactory.Create(this.FindControlEx<ComboBox>("visualSkin"));
            // The font size combo is wrapped together with its label.
            AppFontSize = viewControlFactory.Create(this.FindControlEx<ComboBox>("appFontSize"), this.FindControlEx<TextBlock>("appFontSizeLabel"));
            SupportHieroglyphs = viewControlFactory.Create(this.FindControlEx<CheckBox>("supportHieroglyphs"));

            Ok = viewControlFactory.Create(this.FindControlEx<Button>("okButton"));
            Cancel = viewControlFactory.Create(this.FindControlEx<Button>("cancelButton"));

            TableEditorRecordLimit = viewControlFactory.Create(this.FindControlEx<NumericBox>("tableEditorRecordLimit"));
            TableEditorTab = viewControlFactory.Create(this.FindControlEx<ComboBox>("tableEditorTab"));

            UseF5ToExecuteSelected = viewControlFactory.Create(this.FindControlEx<CheckBox>("useF5ToExecuteSelected"));

            ShellFontName = viewControlFactory.Create(this.FindControlEx<ComboBox>("shellFontName"));
            ShellFontSize = viewControlFactory.Create(this.FindControlEx<ComboBox>("shellFontSize"));
            ShellAbortOnError = viewControlFactory.Create(this.FindControlEx<CheckBox>("shellAbortOnError"));

            DBExplorerServersSortignOrder = viewControlFactory.Create(this.FindControlEx<ComboBox>("dbExplorerServersSortignOrder"));

            // Set after the subscription exists, so this selection also brings up the first tab.
            mTreeList.SelectedIndex = 0;
        }

        public void OpenAtPage(OptionsViewPage page)
        {
            // Page values map to list positions, and through the subscription to tab positions;
            // for example, VisualOptions gives 2, which selects the third list item and the third
            // tab. No page maps to index 1. Any value not listed throws
            // ArgumentOutOfRangeException.
            mTreeList.SelectedIndex = page switch
                                      {
                                          OptionsViewPage.Preferences => 0,
                                          OptionsViewPage.VisualOptions => 2,
                                          OptionsViewPage.CQLEditor => 3,
                                          OptionsViewPage.DBExplorer => 4,
                                          OptionsViewPage.TableEditor => 5,
                                          _ => throw new ArgumentOutOfRangeException(nameof(page)),
                                      };
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// Assigned only in the constructor that takes the factory.
        /// </summary>
        public ALRATO.MVP.Views.ViewControl.INumberViewControl TableEditorRecordLimit { get; }
        public ALRATO.MVP.Views.ViewControl.IComboEditViewControl TableEditorTab { get; }
        public ALRATO.MVP.Views.ViewControl.ICheckViewControl UseF5ToExecuteSelected { get; }

        public ALRATO.MVP.Views.ViewControl.IComboEditViewControl ShellFontName { get; }
        public ALRATO.MVP.Views.ViewControl.IComboEditViewControl ShellFontSize { get; }
        public ALRATO.MVP.Views.ViewControl.ICheckViewControl ShellAbortOnError { get; }

        public ALRATO.MVP.Views.ViewControl.ICheckViewControl ConfirmExit { get; }
        public ALRATO.MVP.Views.ViewControl.ICheckViewControl ShowStartPageAtStartup { get; }

        public ALRATO.MVP.Views.ViewControl.IComboEditViewControl DBExplorerServersSortignOrder { get; }


        public ALRATO.MVP.Views.ViewControl.ICheckViewControl ShowPasswordsOnInput { get; }

        public ALRATO.MVP.Views.ViewControl.IComboEditViewControl VisualSkin { get; }

        public ALRATO.MVP.Views.ViewControl.ICheckViewControl SupportHieroglyphs { get; }

        public bool ConfigurationForAllUsers
        {
            // Reads the nullable IsChecked through Value, so this throws if the radio button holds
            // null.
            get => mConfigurationForAllUsers.IsChecked.Value;
            set
            {
                // Sets both radio buttons to opposite states, so exactly one of them is checked
                // after any assignment.
                mConfigurationForAllUsers.IsChecked = value;
                mConfigurationForCurrentUser.IsChecked = !value;
            }
        }

        public ALRATO.MVP.Views.ViewControl.IComboEditViewControl AppFontSize { get; }
    }
}
