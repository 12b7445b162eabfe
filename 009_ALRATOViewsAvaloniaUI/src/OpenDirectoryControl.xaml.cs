/*
 * A directory path field with a browse button. Each edit to the text raises a DirName property
 * change and then calls each subscribed action with the new text. Picking a folder in the dialog
 * writes its path into the same text box, so it takes the same route. The button follows the text
 * box's enabled changes and is disabled while the control is read-only.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Reflection;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

namespace ALRATO.Views.AvaloniaUI
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class OpenDirectoryControl : UserControl
    {
        #region Properties
        /// <summary>
        /// A bindable view of DirName, which reads and writes the text box directly.
        /// </summary>
        public static readonly DirectProperty<OpenDirectoryControl, string> DirNameProperty =
            AvaloniaProperty.RegisterDirect<OpenDirectoryControl, string>(nameof(DirName),
            o => o.DirName, (o, v) => o.DirName = v);
        #endregion

        #region Constructors
        [SuppressMessage("Microsoft", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public OpenDirectoryControl()
        {
            InitializeComponent();

            mActions = new List<OpenDirectoryTextChangedAction>();

            mDirNameEditor = this.FindControlEx<TextBox>("dirNameEditor");
            mOpenDirButton = this.FindControlEx<Button>("openDirButton");

            // The text starts empty rather than unset, and this is done before the change handler
            // is attached.
            mDirNameEditor.Text = String.Empty;
            mDirNameEditor.SubscribeTextChanged((sender, value) => 
            {
                // The old value is passed as null because the previous text isn't kept.
                RaisePropertyChanged(DirNameProperty, null, value);
                foreach(OpenDirectoryTextChangedAction action in mActions)
                {
                    action(value);
                }
            });
            // Copies each reported enabled change of the text box onto the browse button.
            mDirNameEditor.SubscribeEnabledChanged((sender, value) => mOpenDirButton.IsEnabled = value);
        }
        #endregion 

        #region Actions
        public void SubscribeTextChanged(OpenDirectoryTextChangedAction action)
        {
            mActions.Add(action);
        }
        #endregion 

        #region Updates
        public void SelectAll()
        {
            mDirNameEditor.SelectAll();
        }
        #endregion 

        #region Overrides
        private void InitializeComponent() => AvaloniaXamlLoader.Load(this);
        #endregion 

        #region Methods
        public string DirName 
        {
            get => mDirNameEditor.Text;
            set => mDirNameEditor.Text = value;
        }
        /// <summary>
        /// The dialog opens at the current path when it exists. If it is cancelled, which returns null
        /// or empty, the field stays unchanged.
        /// </summary>
        private async void OpenDirButton_Click(object sender, RoutedEventArgs args)
        {
            OpenFolderDialog openDirDialog = new OpenFolderDialog
            {
                Directory = System.IO.Directory.Exists(DirName) ? DirName : null
            };
            string dirName = await openDirDialog.ShowAsync(FormBase.ParentWindow);
            if (!String.IsNullOrEmpty(dirName))
                mDirNameEditor.Text = dirName;
        }
        public TextBox Editor
        {
            get => mDirNameEditor;
        }
        public bool IsReadOnly
        {
            get => mDirNameEditor.IsReadOnly;
            set 
            {
                mDirNameEditor.IsReadOnly = value;
                // Read-only also disables the browse button, so the dialog can't change the path
                // either.
                mOpenDirButton.IsEnabled = !value;
            }
        }
        #endregion 

        private readonly TextBox mDirNameEditor; 
        private readonly Button mOpenDirButton;
        private readonly List<OpenDirectoryTextChangedAction> mActions;
    }
}
