/*
 * Declares the server registration dialog. It covers connection type or secure connect bundle,
 * hosts, port and credentials, system keyspace hiding, timeout, consistency and compression. It
 * also holds SSL with server and user certificates, SSH host, port, user, password or key file,
 * and display settings such as alias, tab color and autoconnect.
 */
using System.Collections.Generic;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

namespace NoSQLManager.Cassandra.Views
{
	public delegate void RegisterServerViewHostsChangedDelegate();

	public interface IRegisterServerView : IDialogView
	{
		void SetEditMode(bool value);
		void SetRecentHosts(IEnumerable<string> recentHosts);
		IComboEditViewControl ConnectionType { get; }
		ITextViewControl SecureConnectBundle { get; }
		/// <summary>
		/// Hosts is a settable read-only list rather than a control, and the argument-less
		/// OnHostsChanged event leaves handlers to read Hosts back.
		/// </summary>
		IReadOnlyList<string> Hosts { get; set; }
		INumberViewControl Port { get; }
		ICheckViewControl UseAuthentication { get; }
		ITextViewControl Login { get; }
		ITextViewControl Password { get; }
		ICheckViewControl HideSystemKeyspaces { get; }
		INumberViewControl CommandTimeout { get; }
		IComboEditViewControl ConsistencyLevel { get; }
		ITextViewControl Alias { get; }
		ICheckViewControl UseSSL { get; }
		ICheckViewControl VerifyServerCertificate { get; }
		ITextViewControl CertificateFile { get; }
		ITextViewControl CertificatePassword { get; }
		ICheckViewControl UseSSLAuthentication { get; }
		ITextViewControl UserCertificateFile { get; }
		ITextViewControl UserCertificatePassword { get; }
		ICheckViewControl AutoconnectOnStartup { get; }
		IColorViewControl WindowTabColor { get; }

		/// <summary>
		/// Separate test buttons exist for the database connection and the SSH server.
		/// </summary>
		IButtonViewControl TestConnection { get; }
		IButtonViewControl TestSSHServerConnection { get; }
		event RegisterServerViewHostsChangedDelegate OnHostsChanged;

		ICheckViewControl UseSSH { get; }
		ITextViewControl SSHHost { get; }
		INumberViewControl SSHPort { get; }
		ITextViewControl SSHUser { get; }
		ITextViewControl SSHPassword { get; }
		ICheckViewControl SSHUsePrivateKeyFile { get; }
		ITextViewControl SSHPrivateKeyFile { get; }
		ITextViewControl SSHPassphrase { get; }

		IComboEditViewControl Compression { get;}
	}
}
