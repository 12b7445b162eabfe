/*
 * Builds a dialog for entering or editing a Cassandra connection from XAML-defined controls, and
 * hands each field to a presenter as a view-control wrapper. The constructor loads the markup and
 * looks up every named control. It then passes each control, sometimes with its label, to the
 * injected factory, and stores the returned wrappers in interface-typed properties. A list box
 * keeps the tab control's page in step with its own selection. Host edits in the embedded
 * connection control are raised again as this view's own event. Inside the constructor the order
 * matters: lookups must finish before wrappers are built and before the first selection is set.
 */
using System;
using System.Collections.Generic;
using ALRATO.Views.AvaloniaUI;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia;
using NoSQLManager.Cassandra.Views;

namespace Cassandra.AvaloniaUI
{
    /// <summary>
    /// Implements the register-server view contract purely by exposing wrappers. It holds no
    /// connection settings of its own; every value lives in the wrapped Avalonia controls, or in
    /// the connection control in the case of Hosts.
    /// </summary>
    public class RegisterServerForm : DialogControlBase, IRegisterServerView, IDialogView
    {
        /// <summary>
        /// Kept only long enough for CreateViewControls to turn raw controls into view-control
        /// wrappers.
        /// </summary>
        private readonly IViewControlFactory mViewControlFactory;
        private readonly ListBox mTreeList;
        private readonly TabControl mTabControl;
        private readonly CassandraConnectionControl mConnectionControl;
        private readonly Button mTestConnectionButton;
        private readonly TextBox mAliasEditor;
        private readonly ComboBox mCompresionEditor;
        private readonly ColorBox mConnectionColorEditor;
        private readonly CheckBox mAutoconnectOnStartupEditor;
        private readonly CheckBox mHideSystemKeyspaces;
        private readonly CheckBox mUseSshEditor;
        private readonly SSHTunnelOptionsControl mSshOptionsControl;
        private readonly Button mTestSshServerButton;
        private readonly CheckBox mUseSslEditor;
        private readonly CheckBox mVerifyCertificateEditor;
        private readonly TextBlock mCertificateFileNameLabel;
        private readonly OpenFileControl mCertificateFileNameEditor;
        private readonly TextBlock mCertificatePasswordLabel;
        private readonly TextBox mCertificatePasswordEditor;
        private readonly CheckBox mUseClientAuthenticationEditor;
        private readonly TextBlock mUserCertificateFileNameLabel;
        private readonly OpenFileControl mUserCertificateFileNameEditor;
        private readonly TextBlock mUserCertificatePasswordLabel;
        private readonly TextBox mUserCertificatePasswordEditor;
        private readonly Button mOkButton;
        private readonly Button mCancelButton;

		/// <summary>
		/// Only loads the markup. The factory, every control field and every wrapper property stay
		/// null, so any member that touches them throws when this constructor is used.
		/// </summary>
		public RegisterServerForm()
		{
			// Loading the XAML first is required: FindControlEx can only locate named controls
			// after the markup has built the control tree.
			this.InitializeComponent();
		}

        public RegisterServerForm(IViewControlFactory viewControlFactory, IDialogHost dialogHost) : base(dialogHost)
        {
            this.InitializeComponent();

            // The check comes after the markup load, so a null factory still costs a full XAML
            // load before the exception.
            if (viewControlFactory == null)
                throw new ArgumentNullException("viewControlFactory");

            this.mViewControlFactory = viewControlFactory;

            this.mTreeList = this.FindControlEx<ListBox>("treeList");
            // The lambda reads mTabControl when the selection changes, not when it subscribes.
            // Because of that it can be attached before mTabControl is assigned below, as long as
            // no selection change happens in between. Selecting list row 2 shows tab page 2, so
            // the list rows and tab pages must stay in the same order.
            this.mTreeList.GetPropertyChangedObservable(ListBox.SelectedIndexProperty)
                .Subscribe(new Avalonia.Reactive.AnonymousObserver<AvaloniaPropertyChangedEventArgs>(
                    value => this.mTabControl.SelectedIndex = (int)value.NewValue));

            this.mTabControl = this.FindControlEx<TabControl>("tabControl");
            this.mConnectionControl = this.FindControlEx<CassandraConnectionControl>("connectionControl");
            this.mTestConnectionButton = this.FindControlEx<Button>("testConnectionButton");
            // The name looked up is "aliasEditor2"; it must match the XAML name exactly, or the
            // lookup fails.
            this.mAliasEditor = this.FindControlEx<TextBox>("aliasEditor2");
            this.mCompresionEditor = this.FindControlEx<ComboBox>("compressionEditor");
            this.mConnectionColorEditor = this.FindControlEx<ColorBox>("connectionColorEditor");
            this.mAutoconnectOnStartupEditor = this.FindControlEx<CheckBox>("autoconnectOnStartupEditor");
            this.mHideSystemKeyspaces = this.FindControlEx<CheckBox>("hideSystemKeyspaces");
            this.mUseSshEditor = this.FindControlEx<CheckBox>("useSshEditor");
            this.mSshOptionsControl = this.FindControlEx<SSHTunnelOptionsControl>("sshOptionsControl");
            this.mTestSshServerButton = this.FindControlEx<Button>("testSshServerButton");
            this.mUseSslEditor = this.FindControlEx<CheckBox>("useSslEditor");
            this.mVerifyCertificateEditor = this.FindControlEx<CheckBox>("verifyCertificateEditor");
            this.mCertificateFileNameLabel = this.FindControlEx<TextBlock>("certificateFileNameLabel");
            this.mCertificateFileNameEditor = this.FindControlEx<OpenFileControl>("certificateFileNameEditor");
            this.mCertificatePasswordLabel = this.FindControlEx<TextBlock>("certificatePasswordLabel");
            this.mCertificatePasswordEditor = this.FindControlEx<TextBox>("certificatePasswordEditor");
            this.mUseClientAuthenticationEditor = this.FindControlEx<CheckBox>("useClientAuthenticationEditor");
            this.mUserCertificateFileNameLabel = this.FindControlEx<TextBlock>("userCertificateFileNameLabel");
            this.mUserCertificateFileNameEditor = this.FindControlEx<OpenFileControl>("userCertificateFileNameEditor");
            this.mUserCertificatePasswordLabel = this.FindControlEx<TextBlock>("userCertificatePasswordLabel");
            this.mUserCertificatePasswordEditor = this.FindControlEx<TextBox>("userCertificatePasswordEditor");
            this.mOkButton = this.FindControlEx<Button>("okButton");
            this.mCancelButton = this.FindControlEx<Button>("cancelButton");

            // Forwarding through a lambda means the view's event is read each time it fires, so
            // presenters that subscribe after construction are still notified. The
            // null-conditional call makes a host change with no subscriber a no-op.
            this.mConnectionControl.OnHostsChanged += () => { this.OnHostsChanged?.Invoke(); };
            // Must run after every FindControlEx call above, since each wrapper is built from
            // those fields.
            this.CreateViewControls();

	        // Runs last so the selection handler finds mTabControl assigned. If the index changes
	        // here, the handler moves the tab control to its first page too.
	        this.mTreeList.SelectedIndex = 0;
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public void SetEditMode(bool value)
        {
            // Edit mode shows "Connection Properties"; otherwise the dialog is titled "New
            // Connection".
            this.SetTitle(value ? "Connection Properties" : "New Connection", true);
        }

        public void SetRecentHosts(IEnumerable<string> recentHosts)
        {
            // Passed straight to the connection control, which owns the host editor.
            this.mConnectionControl.SetRecentHosts(recentHosts);
        }

        /// <summary>
        /// Creates each wrapper property once. Editors that have a caption are passed with their
        /// label; the rest get null. Check boxes and buttons use the one-argument overload. After
        /// this, the presenter reaches every field through these properties rather than through the
        /// raw controls.
        /// </summary>
        private void CreateViewControls()
        {
            // The connection type, secure connect bundle, port, login, password, timeout and
            // consistency editors belong to the embedded connection control. They are reached
            // through its properties, not looked up by name on this form.
            this.ConnectionType = this.mViewControlFactory.Create(this.mConnectionControl.ConnectionTypeEditor, null);
            this.SecureConnectBundle = this.mViewControlFactory.Create(this.mConnectionControl.SecureConnectBundleEditor, null);
            this.Port = this.mViewControlFactory.Create(this.mConnectionControl.PortEditor, null);
            this.UseAuthentication = this.mViewControlFactory.Create(this.mConnectionControl.UseAuthenticationEditor);

            this.Login = this.mViewControlFactory.Create(this.mConnectionControl.UserEditor, this.mConnectionControl.UserLabel);
            this.Password = this.mViewControlFactory.Create(this.mConnectionControl.PasswordEditor, this.mConnectionControl.PasswordLabel);
            this.Alias = this.mViewControlFactory.Create(this.mAliasEditor, null);
            this.AutoconnectOnStartup = this.mViewControlFactory.Create(this.mAutoconnectOnStartupEditor);
            this.CommandTimeout = this.mViewControlFactory.Create(this.mConnectionControl.CommandTimeoutEditor, null);
            this.ConsistencyLevel = this.mViewControlFactory.Create(this.mConnectionControl.ConsistencyLevelEditor, null);
            this.WindowTabColor = this.mViewControlFactory.Create(this.mConnectionColorEditor, null);
            this.HideSystemKeyspaces = this.mViewControlFactory.Create(this.mHideSystemKeyspaces);
            this.UseSSH = this.mViewControlFactory.Create(this.mUseSshEditor);
            // The SSH fields come from the tunnel options control in the same way, each editor
            // paired with its own label.
            this.SSHHost = this.mViewControlFactory.Create(this.mSshOptionsControl.HostEditor, this.mSshOptionsControl.HostLabel);
            this.SSHPort = this.mViewControlFactory.Create(this.mSshOptionsControl.PortEditor, this.mSshOptionsControl.PortLabel);
            this.SSHUser = this.mViewControlFactory.Create(this.mSshOptionsControl.UserEditor, this.mSshOptionsControl.UserLabel);
            this.SSHPassword = this.mViewControlFactory.Create(this.mSshOptionsControl.PasswordEditor, this.mSshOptionsControl.PasswordLabel);
            this.SSHUsePrivateKeyFile = this.mViewControlFactory.Create(this.mSshOptionsControl.UsePrivateKeyEditor);
            this.SSHPrivateKeyFile = this.mViewControlFactory.Create(this.mSshOptionsControl.PrivateKeyEditor, this.mSshOptionsControl.PrivateKeyLabel);
            this.SSHPassphrase = this.mViewControlFactory.Create(this.mSshOptionsControl.PassphraseEditor, this.mSshOptionsControl.PassphraseLabel);
            this.Compression = this.mViewControlFactory.Create(this.mCompresionEditor, null);
            this.UseSSL = this.mViewControlFactory.Create(this.mUseSslEditor);
            this.VerifyServerCertificate = this.mViewControlFactory.Create(this.mVerifyCertificateEditor);
            this.CertificateFile = this.mViewControlFactory.Create(this.mCertificateFileNameEditor, this.mCertificateFileNameLabel);
            this.CertificatePassword = this.mViewControlFactory.Create(this.mCertificatePasswordEditor, this.mCertificatePasswordLabel);
            this.UseSSLAuthentication = this.mViewControlFactory.Create(this.mUseClientAuthenticationEditor);
            this.UserCertificateFile = this.mViewControlFactory.Create(this.mUserCertificateFileNameEditor, this.mUserCertificateFileNameLabel);
            this.UserCertificatePassword = this.mViewControlFactory.Create(this.mUserCertificatePasswordEditor, this.mUserCertificatePasswordLabel);
            this.TestConnection = this.mViewControlFactory.Create(this.mTestConnectionButton);
            this.TestSSHServerConnection = this.mViewControlFactory.Create(this.mTestSshServerButton);
            this.Ok = this.mViewControlFactory.Create(this.mOkButton);
            this.Cancel = this.mViewControlFactory.Create(this.mCancelButton);
        }

        /// <summary>
        /// Reads and writes go straight to the connection control. This form keeps no copy, so the
        /// value is always what the host editor currently holds.
        /// </summary>
        public IReadOnlyList<string> Hosts
        {
            get => this.mConnectionControl.Hosts;
            set => this.mConnectionControl.Hosts = value;
        }

        /// <summary>
        /// Each wrapper property has a private setter, is assigned only in CreateViewControls, and
        /// is null under the parameterless constructor.
        /// </summary>
        public INumberViewControl Port { get; private set; }
        public ICheckViewControl UseAuthentication { get; private set; }
        public ITextViewControl Login { get; private set; }
        public ITextViewControl Password { get; private set; }
        public INumberViewControl CommandTimeout { get; private set; }
        public ITextViewControl Alias { get; private set; }
        public ICheckViewControl UseSSL { get; private set; }
        public ICheckViewControl VerifyServerCertificate { get; private set; }
        public ITextViewControl CertificateFile { get; private set; }
        public ITextViewControl CertificatePassword { get; private set; }
        public ICheckViewControl UseSSLAuthentication { get; private set; }
        public ITextViewControl UserCertificateFile { get; private set; }
        public ITextViewControl UserCertificatePassword { get; private set; }
        public ICheckViewControl AutoconnectOnStartup { get; private set; }
        public IColorViewControl WindowTabColor { get; private set; }
        public IButtonViewControl TestConnection { get; private set; }
        public IButtonViewControl TestSSHServerConnection { get; private set; }
        public ICheckViewControl UseSSH { get; private set; }
        public ITextViewControl SSHHost { get; private set; }
        public INumberViewControl SSHPort { get; private set; }
        public ITextViewControl SSHUser { get; private set; }
        public ITextViewControl SSHPassword { get; private set; }
        public ICheckViewControl SSHUsePrivateKeyFile { get; private set; }
        public ITextViewControl SSHPrivateKeyFile { get; private set; }
        public ITextViewControl SSHPassphrase { get; private set; }
        public IComboEditViewControl Compression { get; private set; }
        public IComboEditViewControl ConnectionType { get; private set; }
        public ITextViewControl SecureConnectBundle { get; private set; }
        public IComboEditViewControl ConsistencyLevel { get; private set; }
        public ICheckViewControl HideSystemKeyspaces { get; private set; }

        /// <summary>
        /// Raised only when the connection control reports a hosts change, through the handler
        /// attached in the constructor.
        /// </summary>
        public event RegisterServerViewHostsChangedDelegate OnHostsChanged;
    }
}
