/*
 * Backs a dialog for creating or editing a Cassandra keyspace. Each input is exposed through a
 * view control made by the injected factory, and the per-data-center replica list lives in an
 * observable model set as the DataContext. Grid edits pass through the row type's property
 * setters, which refuse an empty name or a non-integer replica count, so the DataCenters getter
 * can parse every count back to an int. The strategy radio buttons and the grid selection together
 * decide which data-center controls are enabled, and adding or deleting a row raises
 * DataCentersChanged.
 */
using System;
using System.Collections.Generic;
using System.Linq;

using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;

using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

using ALRATO.Views.AvaloniaUI;

using NoSQLManager.Cassandra.Views;

namespace Cassandra.AvaloniaUI
{
    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class CreateKeyspaceDataModel
    {
        /// <summary>
        /// Holds the rows shown in the data-center grid. It is read-only, so the same collection
        /// instance stays in place and is only cleared and refilled.
        /// </summary>
        public System.Collections.ObjectModel.ObservableCollection<CreateKeyspaceDataCenter> DataCenters { get; } = new System.Collections.ObjectModel.ObservableCollection<CreateKeyspaceDataCenter>();
    }

    [System.Reflection.Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class CreateKeyspaceDataCenter : ActiveItem
    {
        private string mName;
        /// <summary>
        /// Kept as text so the grid cell edits a string directly. The setter guarantees the text
        /// parses as an int.
        /// </summary>
        private string mReplicaCount;

        internal CreateKeyspaceDataCenter()
        {
            this.mName = "dc";
            this.mReplicaCount = "2";
        }

        /// <summary>
        /// Assigns the fields directly, bypassing the setters' checks. Callers in this file pass
        /// "dc"/"2" or an int formatted with the invariant culture, so the values still meet the
        /// setters' rules.
        /// </summary>
        internal CreateKeyspaceDataCenter(string name, string replicaCount)
        {
            this.mName = name;
            this.mReplicaCount = replicaCount;
        }

        public string Name
        {
            get { return this.mName; }
            set
            {
                // Null and "" are refused, but a whitespace-only name such as " " passes.
                if (string.IsNullOrEmpty(value))
                    throw new DataValidationException("Data center cannot be empty.");

                SetAndNotify(ref this.mName, value);
            }
        }

        public string ReplicaCount
        {
            get { return this.mReplicaCount; }
            set
            {
                try
                {
                    // The parse only checks the text and its result is discarded. "3" passes,
                    // while "3.5", "abc" or "99999999999" (beyond int range) throw.
                    _ = int.Parse(value, System.Globalization.CultureInfo.InvariantCulture);
                }
                catch (Exception exc)
                {
                    // A parse failure, including overflow, is turned into a
                    // DataValidationException that carries the parser's message, so the grid
                    // refuses the edit.
                    throw new DataValidationException(exc.Message);
                }

                this.SetAndNotify(ref this.mReplicaCount, value);
            }
        }
    }

	public class CreateKeyspaceForm : DialogControlBase, ICreateKeyspaceView
	{                
		private readonly Button mOkButton;
		private readonly Button mCancelButton;                
        private readonly DataGrid mDataCentersGrid;
		private readonly Button mAddDataCeneterButton;
		private readonly Button mEditDataCeneterButton;
		private readonly Button mDeleteDataCeneterButton;
        private readonly CreateKeyspaceDataModel mDataModel;
        #region Constructors

		/// <summary>
		/// Loads the markup only. Every readonly field and view-control property stays null on an
		/// instance built this way.
		/// </summary>
		public CreateKeyspaceForm()
		{
            this.InitializeComponent();
		}

		public CreateKeyspaceForm(IViewControlFactory viewControlFactory, IDialogHost dialogHost) : base(dialogHost)
		{
            // The markup must be loaded before FindControlEx can locate the named controls below.
            this.InitializeComponent();
            if (viewControlFactory == null)
				throw new ArgumentNullException("viewControlFactory");

			mOkButton = this.FindControlEx<Button>("okButton");
			mCancelButton = this.FindControlEx<Button>("cancelButton");
            mDataCentersGrid = this.FindControlEx<DataGrid>("dataCentersGrid");
            // A refused cell's tip shows the exception's message, not the whole exception.
            mDataCentersGrid.PreparingCellForEdit += (sender, e) => DataValidationErrors.SetErrorConverter(e.EditingElement, error => error is Exception exc ? exc.Message : error);
            mAddDataCeneterButton = this.FindControlEx<Button>("addDataCenterButton");
            mEditDataCeneterButton = this.FindControlEx<Button>("editDataCenterButton");
            mDeleteDataCeneterButton = this.FindControlEx<Button>("deleteDataCenterButton");

            var keyspaceNameControl = this.FindControlEx<TextBox>("keyspaceNameBox");
            // The keyspace name box is registered before the view controls are created.
            PrepareFocusedControl(keyspaceNameControl);
            KeyspaceName = viewControlFactory.Create(keyspaceNameControl);
			UseSimpleStrategy = viewControlFactory.Create(this.FindControlEx<RadioButton>("simpleStrategyBox"));
            UseSimpleStrategy.ValueChanged += this.UseSimpleStrategy_ValueChanged;
            ReplicationFactor = viewControlFactory.Create(this.FindControlEx<NumericBox>("replicationFactorBox"), this.FindControlEx<TextBlock>("replicationFactorLabel"));
            UseNetworkTopologyStrategy = viewControlFactory.Create(this.FindControlEx<RadioButton>("networkStrategyBox"));
            UseNetworkTopologyStrategy.ValueChanged += this.UseNetworkTopologyStrategy_ValueChanged;
            DurableWrites = viewControlFactory.Create(this.FindControlEx<CheckBox>("durableWritesBox"));
            UseGraphEngine = viewControlFactory.Create(this.FindControlEx<CheckBox>("edUseGraphEngine"));
            Ok = viewControlFactory.Create(mOkButton);
			Cancel = viewControlFactory.Create(mCancelButton);
            ShowCommand = viewControlFactory.Create(this.FindControlEx<Button>("showCqlButton"));
            mDataModel = new CreateKeyspaceDataModel();
            // From here on, bindings in the loaded markup resolve against mDataModel.
            this.DataContext = mDataModel;
            // This runs only after the grid, buttons and UseSimpleStrategy exist, because
            // EnableButtons reads all of them.
            EnableButtons();
            // Selecting or clearing a row re-evaluates whether edit and delete may be used.
            mDataCentersGrid.SelectionChanged += (sender, e) => EnableButtons();
		}
        #endregion

        public void SetEditMode(bool value)
        {
            this.SetTitle(value ? "Edit Keyspace" : "New Keyspace", true);
        }

        private void EnableButtons()
        {
            EnableStrategyControls(UseSimpleStrategy.Value);
        }

        /// <summary>
        /// True means the simple strategy is chosen, which disables the whole data-center area.
        /// Edit and delete additionally need a selected row, so under the network strategy with
        /// nothing selected only add is enabled.
        /// </summary>
        private void EnableStrategyControls(bool simpleStrategy)
        {
            this.mDataCentersGrid.IsEnabled = !simpleStrategy;
            this.mAddDataCeneterButton.IsEnabled = !simpleStrategy;
            this.mEditDataCeneterButton.IsEnabled = !simpleStrategy && mDataCentersGrid.SelectedItem != null;
            this.mDeleteDataCeneterButton.IsEnabled = !simpleStrategy && mDataCentersGrid.SelectedItem != null;
        }

        #region InitializeComponent

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
        #endregion

        #region ICreateKeyspaceView
        public ITextViewControl KeyspaceName { get; }
        public ICheckViewControl UseSimpleStrategy { get; }
        public INumberViewControl ReplicationFactor { get; }
        public ICheckViewControl UseNetworkTopologyStrategy { get; }
        /// <summary>
        /// Read lazily: each enumeration builds fresh KeyspaceViewDataCenter objects from the
        /// current rows. For example, a row ("dc1", "3") yields name dc1 with count 3.
        /// </summary>
        public IEnumerable<KeyspaceViewDataCenter> DataCenters
		{
            get
            {
                return from dc in mDataModel.DataCenters
                       select new KeyspaceViewDataCenter(dc.Name, int.Parse(dc.ReplicaCount, System.Globalization.CultureInfo.InvariantCulture)); 
            }
            set
            {
                // Clears the rows before refilling, so assigning an empty sequence leaves the grid
                // empty. This setter does not raise DataCentersChanged.
                this.mDataModel.DataCenters.Clear();
                foreach(var item in value)
                {
                    this.mDataModel.DataCenters.Add(new CreateKeyspaceDataCenter(item.Name, item.ReplicaCount.ToString(System.Globalization.CultureInfo.InvariantCulture)));
                }
                // Selecting the first row lets edit and delete be enabled at once when the network
                // strategy is active.
                if (mDataModel.DataCenters.Count > 0)
                    this.mDataCentersGrid.SelectedItem = mDataModel.DataCenters[0];
                EnableButtons();
            }
		}
        public ICheckViewControl DurableWrites { get; }
        public IButtonViewControl ShowCommand { get; }
        public ICheckViewControl UseGraphEngine { get; }

        public event CreateKeyspaceViewDataCentersChanged DataCentersChanged;

        #endregion

        #region Private Members

        private void AddDataCenter_Click(object sender, RoutedEventArgs e)
        {
            // The new row carries the same defaults as the parameterless constructor.
            var dc = new CreateKeyspaceDataCenter("dc", "2");
            mDataModel.DataCenters.Add(dc);
            // The row must be selected and the first column made current before BeginEdit, so
            // editing opens on the new row's first cell.
            this.mDataCentersGrid.SelectedItem = dc;
            mDataCentersGrid.CurrentColumn = this.mDataCentersGrid.Columns[0];
            this.mDataCentersGrid.BeginEdit();
            EnableButtons();
            // Raised after the row is added with its default values. Later cell edits do not raise
            // it.
            this.DataCentersChanged?.Invoke();
        }

        /// <summary>
        /// Starts editing the first column of the selected row.
        /// </summary>
        private void EditDataCenter_Click(object sender, RoutedEventArgs e)
        {
            mDataCentersGrid.CurrentColumn = this.mDataCentersGrid.Columns[0];
            this.mDataCentersGrid.BeginEdit();
        }

        private void DeleteDataCenter_Click(object sender, RoutedEventArgs e)
        {
            // The cast yields null when the selection is not a data-center row. The delete button
            // is enabled only while a row is selected.
            this.mDataModel.DataCenters.Remove(this.mDataCentersGrid.SelectedItem as CreateKeyspaceDataCenter);
            EnableButtons();
            this.DataCentersChanged?.Invoke();
        }

        private void UseSimpleStrategy_ValueChanged(IEditViewControl<bool> control)
        {
            EnableStrategyControls(control.Value);
        }

        /// <summary>
        /// The two radio buttons are opposites, so the network choice is inverted to give the
        /// simple-strategy flag.
        /// </summary>
        private void UseNetworkTopologyStrategy_ValueChanged(IEditViewControl<bool> control)
        {
            EnableStrategyControls(!control.Value);
        }                

        #endregion
    }
}
