/*
 * Provides the Avalonia dialog for entering a column's name, type and static, partition-key and
 * clustering-key flags. The full constructor loads the markup, looks up the named controls and
 * wraps each one through the view-control factory. The wrapped controls are exposed as interface
 * properties for a caller to read and drive. SetEditMode picks the window title, and
 * SetNewTableMode shows or hides the key checkboxes and resizes the dialog to match.
 */
using System.IO;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.Views.AvaloniaUI;
using NoSQLManager.Cassandra.Views;
using IDialogView = ALRATO.MVP.Views.IDialogView;

namespace Cassandra.AvaloniaUI
{
    public class CreateColumnForm : DialogControlBase, ICreateColumnView
    {
        private bool mEditMode;

        /// <summary>
        /// Kept as fields because SetNewTableMode toggles these controls after construction.
        /// </summary>
        private readonly CheckBox mPartitionKey;
        private readonly CheckBox mClusteringKey;
        private readonly TextBox mColumnName;

        /// <summary>
        /// Only loads the markup, so the key checkbox fields and every wrapped-control property
        /// stay null on this instance.
        /// </summary>
        public CreateColumnForm()
        {
            InitializeComponent();
        }

        public CreateColumnForm(IViewControlFactory viewControlFactory, IDialogHost dialogHost)
            : base(dialogHost)
        {
            // Must run before the FindControlEx lookups, since the named controls exist only once
            // the markup is loaded.
            InitializeComponent();

            mPartitionKey = this.FindControlEx<CheckBox>("partitionKeyBox");
            mClusteringKey = this.FindControlEx<CheckBox>("clusteringKeyBox");
            mColumnName = this.FindControlEx<TextBox>("nameBox");
            PrepareFocusedControl(mColumnName);
            
            // The name box is paired with its label, unlike the other wrapped controls.
            ColumnName = viewControlFactory.Create(mColumnName, this.FindControlEx<TextBlock>("nameLabel"));
            ColumnType = viewControlFactory.Create(this.FindControlEx<TextBox>("typeBox"));
            Static = viewControlFactory.Create(this.FindControlEx<CheckBox>("staticBox"));
            PartitionKey = viewControlFactory.Create(mPartitionKey);
            ClusteringKey = viewControlFactory.Create(mClusteringKey);
            
            AddAndContinueCommand = viewControlFactory.Create(this.FindControlEx<Button>("addAndContinueButton"));
            Ok = viewControlFactory.Create(this.FindControlEx<Button>("okButton"));
            Cancel = viewControlFactory.Create(this.FindControlEx<Button>("cancelButton"));
            ShowCommand = viewControlFactory.Create(this.FindControlEx<Button>("showCqlButton"));
        }

        public void SetEditMode(bool editMode)
        {
            mEditMode = editMode;
            SetTitle(mEditMode ? "Edit Column" : "New Column", true);
        }

        public void SetNewTableMode(bool newTableMode)
        {
            mPartitionKey.IsVisible = newTableMode;
            mClusteringKey.IsVisible = newTableMode;
            // For example, true shows both key checkboxes and sets the height to 240, while false
            // hides them and sets it to 180.
            Height = newTableMode ? 240: 180;
        }
        
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public IButtonViewControl AddAndContinueCommand { get; }
        
        public ITextViewControl ColumnName { get; }
        public ITextViewControl ColumnType { get; }
        public ICheckViewControl Static { get; }
        
        public ICheckViewControl ClusteringKey { get; }
        public ICheckViewControl PartitionKey { get; }
        
        public IButtonViewControl ShowCommand { get; }
    }
}
