#region Using block

using System;
using System.Collections.Generic;
using System.IO;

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
	public class OpenFileControl : UserControl
	{
        #region Public properties

        /// <summary>
        /// Registered as direct properties so XAML and bindings can set them; FileName has no
        /// backing field and reads and writes the text box.
        /// </summary>
        public static readonly DirectProperty<OpenFileControl, string> FileNameProperty = AvaloniaProperty.RegisterDirect<OpenFileControl, string>(nameof(FileName), o => o.FileName, (o, v) => o.FileName = v);
        public static readonly DirectProperty<OpenFileControl, string> FilterProperty = AvaloniaProperty.RegisterDirect<OpenFileControl, string>(nameof(Filter), o => o.Filter, (o, v) => o.Filter = v);
        public static readonly DirectProperty<OpenFileControl, string> InitialDirectoryProperty = AvaloniaProperty.RegisterDirect<OpenFileControl, string>(nameof(InitialDirectory), o => o.InitialDirectory, (o, v) => o.InitialDirectory = v);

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
        /// Creates an instance of the OpenFileControl
        /// </summary>
        public OpenFileControl()
        {
            // Must run first: the text box and button below are looked up in the loaded XAML.
            InitializeComponent();
            mActions = new List<OpenFileTextChangedAction>();
            mFileNameEditor = this.FindControlEx<TextBox>("fileNameEditor");
            mOpenFileButton = this.FindControlEx<Button>("openFileButton");
            // Starts empty so the click handler's comparison with string.Empty sees a set value.
            mFileNameEditor.Text = string.Empty;
            // Every subscriber gets the new text, in the order they subscribed.
            mFileNameEditor.SubscribeTextChanged((_, value) =>
                                                 {
                                                     RaisePropertyChanged(FileNameProperty, null, value);
                                                     foreach (OpenFileTextChangedAction action in mActions)
                                                         action(value);
                                                 });
            // Keeps the browse button's enabled state in step with the text box.
            mFileNameEditor.SubscribeEnabledChanged((_, value) => mOpenFileButton.IsEnabled = value);
        }

        /// <summary>
        /// Subscribes the text changed.
        /// </summary>
        /// <param name="action">The action.</param>
        public void SubscribeTextChanged(OpenFileTextChangedAction action)
        {
            // There is no unsubscribe, and adding the same action twice makes it run twice.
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
        /// Handles the Click event of the openFileButton control.
        /// </summary>
        /// <param name="sender">The source of the event.</param>
        /// <param name="args">The <see cref="RoutedEventArgs"/> instance containing the event data.</param>
        private async void OpenFileButton_Click(object sender, RoutedEventArgs args)
        {
            OpenFileDialog openFileDialog = new OpenFileDialog();
            if (Directory.Exists(InitialDirectory))
                openFileDialog.Directory = InitialDirectory;

            // An empty name leaves the dialog at InitialDirectory or at its defaults.
            if (FileName != string.Empty)
            {
                string dir = string.Empty;
                // If the path cannot be split, dir stays empty and the whole text becomes the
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
                // For example, "C:\data\db.sqlite" opens in "C:\data" with "db.sqlite" filled in.
                // A bare "db.sqlite" has no directory part, so it is passed through whole.
                if (dir != string.Empty)
                {
                    if (Directory.Exists(dir))
                        openFileDialog.Directory = dir;
                    openFileDialog.InitialFileName = Path.GetFileName(FileName);
                }
                else
                {
                    openFileDialog.InitialFileName = FileName;
                }
            }

            // The filter is converted only when set; an empty string leaves the dialog's own
            // filter list.
            if (Filter != string.Empty)
                openFileDialog.Filters = FileDialogHelper.FileDialogFilterFromString(Filter);

            string[] files = await openFileDialog.ShowAsync(FormBase.ParentWindow);
            // Only a single chosen file is used. Cancelling (null) or picking several files leaves
            // the text unchanged.
            if (files != null && files.Length == 1)
                mFileNameEditor.Text = files[0];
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
                // The button is disabled while read-only, so the dialog cannot change the text
                // either.
                mOpenFileButton.IsEnabled = !value;
            }
        }

        private readonly TextBox mFileNameEditor;
        private readonly Button mOpenFileButton;
        private readonly List<OpenFileTextChangedAction> mActions;

        #endregion

    }
}
