/*
 * Hosts a Cassandra connection settings form in which the user chooses between a host list and a
 * secure-connect bundle, then sets the port, optional user name and password, command timeout and
 * consistency level. The constructor finds each named control from the loaded XAML and subscribes
 * to its edits, routing most of them through DoChanged. DoChanged refreshes button and field
 * enablement and raises OnChanged. Host list edits also raise OnHostsChanged. A counter suppresses
 * both events while the constructor attaches handlers and assigns default values, so the caller
 * sees only user edits.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using ALRATO.Views.AvaloniaUI;

namespace Cassandra.AvaloniaUI
{
    /// <summary>
    /// Carries no arguments, so subscribers read the control's properties to learn the new values.
    /// </summary>
    public delegate void ControlValueChangedDelegate();

    public class CassandraConnectionControl : UserControl
    {
        public CassandraConnectionControl()
        {
            InitializeComponent();

            mHostList = new ObservableCollection<string>();

            // The counter is raised while defaults are assigned at the end of this block, so those
            // assignments raise neither OnChanged nor OnHostsChanged; the finally brings it back
            // to zero even if a lookup throws.
            mLockChanges++;
            try
            {
                mHostEditor = this.FindControlEx<TextBox>("hostEditor");
                // Typing in the host box raises OnHostsChanged before OnChanged, even though the
                // host list itself changes only when Add is clicked.
                mHostEditor.SubscribeTextChanged(delegate (TextBox sender, string value)
                {
                    if (mLockChanges == 0)
                    {
                        OnHostsChanged?.Invoke();
                        DoChanged();
                    }
                });

                mHostsPanel = this.FindControlEx<Panel>("hostsPanel");
                mBundlePanel = this.FindControlEx<Panel>("bundlePanel");
                // The bundle panel starts hidden to match SelectedIndex 0 set below, which selects
                // host-list mode.
                mBundlePanel.IsVisible = false;

                ConnectionTypeEditor = this.FindControlEx<ComboBox>("connectToBox");
                ConnectionTypeEditor.SelectedIndex = 0;
                SecureConnectBundleEditor = this.FindControlEx<OpenFileControl>("bundleFileNameBox");

                mHostListEditor = this.FindControlEx<ListBox>("hostsEditor");
                // Binding the ObservableCollection lets the ListBox follow Add, RemoveAt and Clear
                // without a manual refresh.
                mHostListEditor.ItemsSource = mHostList;
                // A selection change only re-evaluates which buttons are enabled and raises no
                // public event.
                mHostListEditor.SelectionChanged += (sender, e) => EnableControls();

                PortEditor = this.FindControlEx<NumericBox>("portEditor");
                PortEditor.SubscribeTextChanged(value => DoChanged());

                mAddHostButton = this.FindControlEx<Button>("addHostButton");
                mRemoveHostButton = this.FindControlEx<Button>("removeHostButton");

                UseAuthenticationEditor = this.FindControlEx<CheckBox>("useAuthenticationEditor");
                UseAuthenticationEditor.SubscribeCheckedChanged(value => DoChanged());

                UserLabel = this.FindControlEx<TextBlock>("userLabel");
                UserEditor = this.FindControlEx<TextBox>("userEditor");
                UserEditor.SubscribeTextChanged(delegate (TextBox sender, string value) { DoChanged(); });

                PasswordLabel = this.FindControlEx<TextBlock>("passwordLabel");
                PasswordEditor = this.FindControlEx<TextBox>("passwordEditor");
                PasswordEditor.SubscribeTextChanged(delegate (TextBox sender, string value)
                {
                    DoChanged();
                });

                CommandTimeoutEditor = this.FindControlEx<NumericBox>("commandTimeoutEditor");
                CommandTimeoutEditor.SubscribeTextChanged(value => DoChanged());

                ConsistencyLevelEditor = this.FindControlEx<ComboBox>("consistencyLevelBox");
                ConsistencyLevelEditor.SubscribeSelectedItemChanged(value => DoChanged());

                // These defaults run under the lock, so setting a 30-second timeout and an
                // unchecked authentication box is silent.
                mHostEditor.Text = String.Empty;
                CommandTimeoutEditor.Value = 30;
                UseAuthenticationEditor.IsChecked = false;
            }
            finally
            {
                mLockChanges--;
            }

            // Runs once after the lock drops, so Add starts disabled because the host text is
            // empty, and the user and password boxes start disabled because authentication is
            // unchecked.
            EnableControls();
        }

        #region Component Designer generated code

        /// <summary> 
        /// Required method for Designer support - do not modify 
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
        #endregion

        #region Event Handlers

        /// <summary>
        /// Index 0 shows the host list panel and index 1 shows the bundle panel; any other index
        /// hides both.
        /// </summary>
        private void ConnectTo_SelectionChanged(object sender, SelectionChangedEventArgs e)
        {
            DoChanged();
            mHostsPanel.IsVisible = ConnectionTypeEditor.SelectedIndex == 0;
            mBundlePanel.IsVisible = ConnectionTypeEditor.SelectedIndex == 1;
        }
        #endregion

        #region Private methods

        /// <summary>
        /// Events pass only while the lock counter is zero; enablement is refreshed first so
        /// subscribers see up-to-date controls.
        /// </summary>
        private void DoChanged()
        {
            if (mLockChanges == 0)
            {
                EnableControls();
                OnChanged?.Invoke();
            }
        }

        private void EnableControls()
        {
            String host = mHostEditor.Text.Trim();

            // Add is enabled only when the trimmed text is non-empty, so whitespace-only input
            // keeps it disabled.
            mAddHostButton.IsEnabled = (host.Length > 0);
            mRemoveHostButton.IsEnabled = (mHostListEditor.SelectedItem != null);

            // Reads IsChecked.Value, so the check box must never be left in the indeterminate
            // (null) state.
            UserEditor.IsEnabled = UseAuthenticationEditor.IsChecked.Value;
            PasswordEditor.IsEnabled = UseAuthenticationEditor.IsChecked.Value;
        }
        #endregion

        #region Event Handlers

        private void addHost_Click(object sender, RoutedEventArgs args)
        {
            String host = mHostEditor.Text.Trim();

            if (host == String.Empty)
                return;
            // The duplicate check uses exact, case-sensitive string equality, so "node1" and
            // "Node1" can both be added.
            if (mHostList.IndexOf(host) != -1)
                return;

            mHostList.Add(host);
            // Selecting the new host enables Remove through the ListBox SelectionChanged handler.
            mHostListEditor.SelectedItem = host;

            DoChanged();

            OnHostsChanged?.Invoke();
        }

        private void removeHost_Click(object sender, RoutedEventArgs args)
        {
            if (!(mHostListEditor.SelectedItem is String host))
                return;

            int index = mHostList.IndexOf(host);

            mHostList.RemoveAt(index);
            // The selection moves to the item that slid into the removed slot, or to the new last
            // item. For example, removing b from [a, b, c] selects c, removing c selects b, and
            // removing the only host leaves nothing selected.
            if (mHostList.Count > index)
                mHostListEditor.SelectedItem = mHostList[index];
            else if (mHostList.Count > 0)
                mHostListEditor.SelectedItem = mHostList[mHostList.Count - 1];

            DoChanged();

            OnHostsChanged?.Invoke();
        }

        #endregion

        #region Public properties
        /// <summary>
        /// The getter returns the live collection rather than a copy, typed as read-only.
        /// </summary>
        public IReadOnlyList<String> Hosts
        {
            get { return mHostList; }
            set
            {
                // The setter replaces the contents, so it throws on a null list. It raises neither
                // OnChanged nor OnHostsChanged, and the first host becomes selected.
                mHostList.Clear();
                foreach (String host in value)
                    mHostList.Add(host);
                if (mHostList.Count > 0)
                    mHostListEditor.SelectedItem = mHostList[0];
                EnableControls();
            }
        }

        public void SetRecentHosts(IEnumerable<String> recentHosts)
        {
        }

        /// <summary>
        /// Port passes straight through to the numeric box, so it reflects whatever the box
        /// currently holds.
        /// </summary>
        public int Port
        {
            get { return PortEditor.Value; }
            set { PortEditor.Value = value; }
        }

        public String User
        {
            get { return UserEditor.Text; }
            set { UserEditor.Text = value; }
        }

        public String Password
        {
            get { return PasswordEditor.Text; }
            set { PasswordEditor.Text = value; }
        }
        #endregion

        #region Public events
        public event ControlValueChangedDelegate OnChanged;
        public event ControlValueChangedDelegate OnHostsChanged;
        #endregion

        #region Public fields
        public int CommandTimeout
        {
            get { return CommandTimeoutEditor.Value; }
            set { CommandTimeoutEditor.Value = value; }
        }
        #endregion

        #region Public controls
        public ComboBox ConnectionTypeEditor { get; }
        public OpenFileControl SecureConnectBundleEditor { get; }
        public NumericBox PortEditor { get; }
        public CheckBox UseAuthenticationEditor { get; }
        public TextBlock UserLabel { get; }
        public TextBox UserEditor { get; }
        public TextBlock PasswordLabel { get; }
        public TextBox PasswordEditor { get; }
        public NumericBox CommandTimeoutEditor { get; }
        public ComboBox ConsistencyLevelEditor { get; }
        #endregion

        #region Private fields
        private readonly Panel mHostsPanel;
        private readonly Panel mBundlePanel;

        /// <summary>
        /// A nesting counter rather than a flag. Events are raised only when it is zero.
        /// </summary>
        private readonly int mLockChanges;

        private readonly ObservableCollection<String> mHostList;
        private readonly TextBox mHostEditor;
        private readonly ListBox mHostListEditor;
        private readonly Button mAddHostButton;
        private readonly Button mRemoveHostButton;
        #endregion
    }
}
