#region Using block

using System;
using System.Collections.Generic;
using System.IO;
using System.Reflection;

using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

#endregion

namespace ALRATO.Views.AvaloniaUI
{
	/// <summary>
	/// This control allows a user to choose a new or existing filename and returns it
	/// </summary>
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public partial class SaveFileControl : UserControl
	{
        #region Public properties

        /// <summary>
        /// Direct properties let XAML and bindings set these values; FileName keeps no field of its
        /// own and works on the text box's Text.
        /// </summary>
        public static readonly DirectProperty<SaveFileControl, string> FileNameProperty = AvaloniaProperty.RegisterDirect<SaveFileControl, string>(nameof(FileName), o => o.FileName, (o, v) => o.FileName = v);
        public static readonly DirectProperty<SaveFileControl, string> FilterProperty = AvaloniaProperty.RegisterDirect<SaveFileControl, string>(nameof(Filter), o => o.Filter, (o, v) => o.Filter = v);
        public static readonly DirectProperty<SaveFileControl, string> InitialDirectoryProperty = AvaloniaProperty.RegisterDirect<SaveFileControl, string>(nameof(InitialDirectory), o => o.InitialDirectory, (o, v) => o.InitialDirectory = v);

        /// <summary>
        /// Gets or sets the user selection
        /// </summary>
        public string FileName
        {
            get => mFileNameEditor.Text;
            set => mFileNameEditor.Text = value;
        }

        /// <summary>
        /// Gets or sets the dialog window filter
        /// </summary>
        public string Filter { get; set; } = "All Files (*.*)|*.*";

        /// <summary>
        /// Gets or sets the dialog window initial directory
        /// </summary>
        public string InitialDirectory { get; set; } = string.Empty;

        #endregion

        #region Public methods

        /// <summary>
        /// Creates an instance of the SaveFileControl
        /// </summary>
        public SaveFileControl()
        {
            // The controls below come from the loaded XAML, so loading has to happen before they
            // are looked up.
            InitializeComponent();
            mActions = new List<SaveFileTextChangedAction>();
            mFileNameEditor = this.FindControlEx<TextBox>("fileNameEditor");
            mSaveFileButton = this.FindControlEx<Button>("saveFileButton");
            // An initial empty value makes the click handler's comparison with string.Empty
            // meaningful.
            mFileNameEditor.Text = string.Empty;
            // Forwards each text change to every registered action, in registration order.
            mFileNameEditor.SubscribeTextChanged((_, value) =>
                                                 {
                                                     RaisePropertyChanged(FileNameProperty, null, value);
                                                     foreach (SaveFileTextChangedAction action in mActions)
                                                         action(value);
                                                 });
            // The save button follows the text box's enabled state.
            mFileNameEditor.SubscribeEnabledChanged((_, value) => mSaveFileButton.IsEnabled = value);
        }

        /// <summary>
        /// Subscribes the text changed.
        /// </summary>
        /// <param name="action">The action.</param>
        public void SubscribeTextChanged(SaveFileTextChangedAction action)
        {
            // Actions can't be removed, and duplicates are called once per registration.
            mActions.Add(action);
        }

        /// <summary>
        /// Selects all text in closed editor
        /// </summary>
        public void SelectAll() => mFileNameEditor.SelectAll();

        #endregion

        #region Private methods

        /// <summary>
        /// Initializes the component.
        /// </summary>
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// Handles the Click event of the saveFileButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private async void SaveFileButton_Click(object sender, RoutedEventArgs args)
        {
            SaveFileDialog saveFileDialog = new SaveFileDialog();
            if (Directory.Exists(InitialDirectory))
                saveFileDialog.Directory = InitialDirectory;

            // If the text is empty, the dialog opens at InitialDirectory or with its defaults.
            if (FileName != string.Empty)
            {
                string dir = string.Empty;
                // A path that cannot be parsed leaves dir empty, so the full text is used as the
                // initial file name.
                try
                {
                    dir = Path.GetDirectoryName(FileName);
                }
                catch (PathTooLongException)
                {
                    // ignore
                }
                catch (ArgumentException)
                {
                    // ignore
                }
                // For example, "C:\out\dump.json" opens in "C:\out" with "dump.json" as the
                // proposed name. A name without a directory is used as it stands.
                if (dir != string.Empty)
                {
                    if (Directory.Exists(dir))
                        saveFileDialog.Directory = dir;
                    saveFileDialog.InitialFileName = Path.GetFileName(FileName);
                }
                else
                {
                    saveFileDialog.InitialFileName = FileName;
                }
            }

            // An empty Filter keeps the dialog's default filters instead of converting an empty
            // string.
            if (Filter != string.Empty)
                saveFileDialog.Filters = FileDialogHelper.FileDialogFilterFromString(Filter);

            string file = await saveFileDialog.ShowAsync(FormBase.ParentWindow);
            // A cancelled dialog gives null or empty, and the current text is kept.
            if (!string.IsNullOrEmpty(file))
                mFileNameEditor.Text = file;
        }

        /// <summary>
        /// Editor object reference
        /// </summary>
        public TextBox Editor => mFileNameEditor;

        /// <summary>
        /// Gets or sets a value if the UI is in readonly mode
        /// </summary>
        /// <value>
        ///   <c>true</c> if this instance is read only; otherwise, <c>false</c>.
        /// </value>
        public bool IsReadOnly
        {
            get => mFileNameEditor.IsReadOnly;
            set
            {
                mFileNameEditor.IsReadOnly = value;
                // Disabling the button while read-only stops the dialog from changing the text.
                mSaveFileButton.IsEnabled = !value;
            }
        }

        private readonly TextBox mFileNameEditor;
        private readonly Button mSaveFileButton;
        private readonly List<SaveFileTextChangedAction> mActions;

        #endregion

    }
}
