/*
 * Avalonia user control for editing SSH tunnel settings: host, port, user, and either a password
 * or a private key file with passphrase. The constructor loads the XAML, finds each named child
 * control, and routes every editor's change notification to DoChanged. DoChanged refreshes which
 * credential fields are enabled and raises OnChanged, but only while mLockUpdates is zero. The
 * constructor raises that counter during setup, so wiring and initial values raise no OnChanged.
 */
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Markup.Xaml;

namespace ALRATO.Views.AvaloniaUI;
public class SSHTunnelOptionsControl : UserControl {
    public SSHTunnelOptionsControl() {
        this.InitializeComponent();
        // Suppress DoChanged while controls are wired and given initial values, including the
        // IsChecked assignment below.
        mLockUpdates++;
        try {
            HostLabel = this.FindControlEx<TextBlock>("sshHostLabel");
            HostEditor = this.FindControlEx<TextBox>("sshHostEditor");
            HostEditor.SubscribeTextChanged((sender, value) => DoChanged());
            PortLabel = this.FindControlEx<TextBlock>("sshPortLabel");
            PortEditor = this.FindControlEx<NumericBox>("sshPortEditor");
            PortEditor.SubscribeTextChanged(value => DoChanged());
            UserLabel = this.FindControlEx<TextBlock>("userLabel");
            UserEditor = this.FindControlEx<TextBox>("userEditor");
            UserEditor.SubscribeTextChanged((sender, value) => DoChanged());
            PasswordLabel = this.FindControlEx<TextBlock>("passwordLabel");
            PasswordEditor = this.FindControlEx<TextBox>("passwordEditor");
            PasswordEditor.SubscribeTextChanged((sender, value) => DoChanged());
            UsePrivateKeyEditor = this.FindControlEx<CheckBox>("usePrivateKeyEditor");
            UsePrivateKeyEditor.SubscribeCheckedChanged(value => DoChanged());
            PrivateKeyLabel = this.FindControlEx<TextBlock>("privateKeyLabel");
            PrivateKeyEditor = this.FindControlEx<OpenFileControl>("privateKeyEditor");
            PrivateKeyEditor.Editor.SubscribeTextChanged((sender, value) => DoChanged());
            PassphraseLabel = this.FindControlEx<TextBlock>("passphraseLabel");
            PassphraseEditor = this.FindControlEx<TextBox>("passphraseEditor");
            PassphraseEditor.SubscribeTextChanged((sender, value) => DoChanged());
            // Gives IsChecked a definite false so EnableControls can read .Value.
            UsePrivateKeyEditor.IsChecked = false;
        } finally {
            // Done in finally so the lock is released even if a control lookup throws.
            mLockUpdates--;
        }
        // Called directly because DoChanged was suppressed during setup.
        EnableControls();
    }
    private void InitializeComponent() {
        AvaloniaXamlLoader.Load(this);
    }
    void EnableControls() {
        // IsChecked must hold a value here, since .Value on a null Nullable throws.
        var usePrivateKey = UsePrivateKeyEditor.IsChecked.Value;

        // Password and key fields are exclusive: checking the box enables the key and passphrase
        // fields and disables the password field.
        PasswordLabel.IsEnabled = !usePrivateKey;
        PasswordEditor.IsEnabled = !usePrivateKey;

        PrivateKeyLabel.IsEnabled = usePrivateKey;
        PrivateKeyEditor.IsEnabled = usePrivateKey;

        PassphraseLabel.IsEnabled = usePrivateKey;
        PassphraseEditor.IsEnabled = usePrivateKey;
    }
    void DoChanged() {
        if (mLockUpdates == 0) {
            EnableControls();
            // Raised after the enabled state is refreshed, so handlers see the current layout.
            OnChanged?.Invoke();
        }
    }
    public IEnumerable<string> RecentHosts {
        get {
            var result = new List<string>();
            return result;
        }
        set {
        }
    }
    public TextBlock HostLabel { get; }
    public TextBox HostEditor { get; }
    public TextBlock PortLabel { get; }
    public NumericBox PortEditor { get; }
    public TextBlock UserLabel { get; }
    public TextBox UserEditor { get; }
    public TextBlock PasswordLabel { get; }
    public TextBox PasswordEditor { get; }
    public CheckBox UsePrivateKeyEditor { get; }
    public TextBlock PrivateKeyLabel { get; }
    public OpenFileControl PrivateKeyEditor { get; }
    public TextBlock PassphraseLabel { get; }
    public TextBox PassphraseEditor { get; }
    public event ControlValueChangedDelegate OnChanged;

    /// <summary>
    /// Counts active suppressions; DoChanged acts only when it is zero.
    /// </summary>
    private int mLockUpdates;
}
