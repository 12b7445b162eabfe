/*
 * Shows a Cassandra query result either as a DataGrid table or as a one-row card form, and lets
 * the user add, edit, delete, copy and paste rows. SetData wraps the data set in a VisualDataSet
 * bound to the grid. The card view is built lazily from the same columns and shows whichever grid
 * row is selected, so the grid selection is the current-row pointer for both views. Deletes, saves
 * and pastes are passed out through the RowDeleting and RowUpdating events, and the grid rows
 * change only when that call does not throw. EnableButtons runs after each state change and keeps
 * navigation and view switching off while the card holds unsaved edits.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Avalonia;
using Avalonia.Collections;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;
using Avalonia.Data;
using Avalonia.Data.Converters;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using ALRATO.CassanrdraUtils;
using ALRATO.CassanrdraUtils.Data;
using ALRATO.DI;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.Views.AvaloniaUI;
using NoSQLManager.Cassandra.Views;
using Cassandra.AvaloniaUI.DataEditor;


namespace Cassandra.AvaloniaUI
{
	/// <summary>
	/// Table shows the grid tab; Card shows a form for the single focused row.
	/// </summary>
	internal enum ViewMode { Table, Card }

	public partial class DataEditorControl2 : UserControl, IDataEditorView
    {
		/// <summary>
		/// One CardField per data-set column, in column order, so index i matches Columns[i] and
		/// VisualRow.Values[i].
		/// </summary>
		private readonly List<CardField> mCardViewFields;
		private readonly TextBlock mRowStateLabel;
		/// <summary>
		/// Null when nothing is loaded; HasData reports exactly this.
		/// </summary>
		private CassandraDataSet mDataSet;
		/// <summary>
		/// Null whenever mDataSet is null, and EnableButtons treats that null as the no-data state.
		/// </summary>
		private VisualDataSet mVisualDataSet;
		/// <summary>
		/// Cleared by SetData so the card controls are rebuilt for the next data set's columns,
		/// possibly on the next switch to card mode.
		/// </summary>
		private bool mCardViewCreated;
		/// <summary>
		/// Set from outside through SetHasTable; it gates pasting and the CQL generation menu
		/// items.
		/// </summary>
		private bool mHasTable;
		private bool mAllowEdit;
		/// <summary>
		/// A nesting counter rather than a flag, because LoadCardViewData and CardViewSetNoData
		/// raise it again inside SetData or CreateCardViewIfNeeded; Grid_SelectionChanged reloads
		/// the card only when it is back at zero.
		/// </summary>
		private int mCardEditorLock;
		private ViewMode mViewMode;
		/// <summary>
		/// True only inside SetViewMode, so the Checked events raised by setting the toggle
		/// buttons' IsChecked there do not call SetViewMode again.
		/// </summary>
		private bool mViewModeLock;
		/// <summary>
		/// Set when a card field reports a change or a blob is loaded; cleared by every card load
		/// and by a successful save.
		/// </summary>
		private bool mCardViewChanged;
		/// <summary>
		/// True while the card holds a blank row being added rather than the focused grid row.
		/// </summary>
		private bool mCardViewNewRow;
		private readonly TabControl mDataTabControl;
		private readonly TabItem mTableTab;
		private readonly TabItem mCardTab;
		private readonly DataGrid mDataGrid;
		private readonly Grid mCardViewGrid;
		private readonly Button mEditRowButton;
		private readonly Button mAddNewRowButton;
		private readonly MenuItem mAddNewRowButton2;
		private readonly Button mDeleteRowButton;
		private readonly MenuItem mDeleteRowButton2;
		private readonly Button mApplyChangesButton;
		private readonly Button mCancelButton;
		private readonly ToggleButton mTableViewButton;
		private readonly ToggleButton mCardViewButton;
		private readonly Separator mSeparator1;
		private readonly Separator mSeparator2;
		private readonly Button mGotoFirstRowButton;
		private readonly Button mGotoPrevRowButton;
		private readonly Button mGotoLastRowButton;
		private readonly Button mGotoNextRowButton;
		private readonly MenuItem mCopyValueToClipboardMenuItem;
		private readonly MenuItem mCopyRowMenuItem;
		private readonly MenuItem mCopyRowWithHeaderMenuItem;
		private readonly MenuItem mPasteRowMenuItem;
		private readonly MenuItem mGenerateInsertRowsMenuItem;
		private readonly MenuItem mGenerateUpdateRowsMenuItem;
		private readonly MenuItem mGenerateDeleteRowsMenuItem;
		private readonly MenuItem mGenerateCqlMenuItem;
		private readonly TextBlock mFetchedRowsLabel;
		private readonly IDIContainer mDIContainer;
		/// <summary>
		/// Static, so one copy buffer is shared by every editor instance; entry i names the value
		/// at position i of each list in gCopiedRows.
		/// </summary>
		private static List<string> gCopiedFieldNames = new List<string>();
		private static List<List<object>> gCopiedRows = new List<List<object>>();

		/// <summary>
		/// The same filter instance is added to both the save and the load dialog.
		/// </summary>
		private readonly FileDialogFilter BlobFilter = new FileDialogFilter
            { Extensions = new List<string> { "*.*" }, Name = "All files (*.*)" };

        /// <summary>
        /// Only loads the XAML; none of the control fields or view controls are looked up on this
        /// path.
        /// </summary>
        public DataEditorControl2()
        {
			InitializeComponent();
        }

        public DataEditorControl2(IViewControlFactory viewControlFactory, IDIContainer diContainer)
        {
			InitializeComponent();
			// Rejects a null container up front because the error and confirmation dialogs are
			// resolved from it later.
			mDIContainer = diContainer ?? throw new ArgumentNullException(nameof(diContainer));
			mAllowEdit = true;
			mCardViewFields = new List<CardField>();
			mDataTabControl = this.FindControlEx<TabControl>("dataEditorTabControl");
			mTableTab = this.FindControlEx<TabItem>("dataEditorGridTab");
			mCardTab = this.FindControlEx<TabItem>("dataEditorCardTab");
			mDataGrid = this.FindControlEx<DataGrid>("dataEditorDataGrid");
			mCardViewGrid = this.FindControlEx<Grid>("dataEditorCardGrid");
			mEditRowButton =  this.FindControlEx<Button>("editRowButton");
			mAddNewRowButton =  this.FindControlEx<Button>("dataEditorAddRow");
			mAddNewRowButton2 =  this.FindControlEx<MenuItem>("addNewRow");
			mDeleteRowButton =  this.FindControlEx<Button>("dataEditorDeleteRow");
			mDeleteRowButton2 =  this.FindControlEx<MenuItem>("removeSelectedRow");
			mApplyChangesButton =  this.FindControlEx<Button>("dataEditorApplyChanges");
			mCancelButton =  this.FindControlEx<Button>("dataEditorCancelChanges");
			mFetchedRowsLabel = this.FindControlEx<TextBlock>("dataEditorFetchedRows");
			mTableViewButton = this.FindControlEx <ToggleButton>("dataEditorTableView");
			mCardViewButton = this.FindControlEx<ToggleButton>("dataEditorCardView");
			mSeparator1 = this.FindControlEx<Separator>("dataEditorSeparator1");
			mSeparator2 = this.FindControlEx<Separator>("dataEditorSeparator2");
			mGotoFirstRowButton = this.FindControlEx<Button>("dataEditorFirst");
			mGotoPrevRowButton = this.FindControlEx<Button>("dataEditorPrev");
			mGotoLastRowButton = this.FindControlEx<Button>("dataEditorLast");
			mGotoNextRowButton = this.FindControlEx<Button>("dataEditorNext");
			mCopyValueToClipboardMenuItem = this.FindControlEx<MenuItem>("copyValueToClipboard");
			mCopyRowMenuItem = this.FindControlEx<MenuItem>("copyRow");
			mCopyRowWithHeaderMenuItem = this.FindControlEx<MenuItem>("copyRowWithHeader");
			mPasteRowMenuItem = this.FindControlEx<MenuItem>("pasteRow");
			mGenerateInsertRowsMenuItem = this.FindControlEx<MenuItem>("generateInsertRows");
			mGenerateUpdateRowsMenuItem = this.FindControlEx<MenuItem>("generateUpdateRows");
			mGenerateDeleteRowsMenuItem = this.FindControlEx<MenuItem>("generateDeleteRows");
			mGenerateCqlMenuItem = this.FindControlEx<MenuItem>("generateCQL");

			// The toolbar buttons are wrapped by the factory so callers can drive them through
			// IButtonViewControl.
			AddNewRow = viewControlFactory.Create(mAddNewRowButton);
			DeleteRow = viewControlFactory.Create(mDeleteRowButton);
			ExportData = viewControlFactory.Create(this.FindControlEx<Button>("dataEditorExportData"));
			mRowStateLabel = this.FindControlEx<TextBlock>("rowState");

			// Starts in table mode with no data: SetData(null) clears the grid and labels, then
			// visibility and enabled states are computed from that empty state.
			SetViewMode(ViewMode.Table);
			SetData(null);
			ShowHideButtons();
			EnableButtons();
        }

        /// <summary>
        /// Setting this only changes toolbar visibility; card editors already built keep the
        /// read-only or enabled state read from mAllowEdit when they were created.
        /// </summary>
        public bool AllowEdit
        {
			get => mAllowEdit;
	        set
	        {
		        mAllowEdit = value;
						ShowHideButtons();
	        }
        }

        public bool HasData
        {
			get => mDataSet != null;
        }

        public IButtonViewControl AddNewRow { get; }

        public IButtonViewControl DeleteRow { get; }

        public IButtonViewControl ExportData { get; }

        public event DataEditorViewRowOperationDelegate RowDeleting;
        public event DataEditorViewRowUpdatingDelegate RowUpdating;
        public event DataEditorViewRowsOperationDelegate GenerateInsert;
        public event DataEditorViewRowsOperationDelegate GenerateUpdate;
        public event DataEditorViewRowsOperationDelegate GenerateDelete;

        /// <summary>
        /// Replaces the data, rebuilds the table, and rebuilds and fills the card right away only
        /// in card mode. The lock is held because CreateTableView selects row 0, and that selection
        /// change must not load card fields built for the previous columns. The flags are cleared
        /// in finally, so pending edits are dropped even if building throws.
        /// </summary>
        public void SetData(CassandraDataSet dataSet)
        {
			mDataSet = dataSet;
			mCardViewCreated = false;
			// For example, a data set of 25 rows shows "Rows queried: 25".
			mFetchedRowsLabel.Text = mDataSet != null ? $"Rows queried: {mDataSet.Count}" : string.Empty;
			mRowStateLabel.Text = string.Empty;

			mCardEditorLock++;
			try
			{
				CreateTableView();
				if (mViewMode == ViewMode.Card)
				{
					CreateCardViewIfNeeded();
					LoadCardViewData();
				}
			}
			finally
			{
				mCardEditorLock--;
				mCardViewChanged = false;
				mCardViewNewRow = false;
			}

			EnableButtons();
        }

		/// <summary>
		/// Fills the card from the focused grid row or, for newRow, from a blank row made by
		/// CreateRow. For an existing row, the partition and clustering key fields are disabled so
		/// the row's key cannot be edited. The finally block clears both change flags even on the
		/// new-row path, so AddRow_Click must set mCardViewNewRow after calling this.
		/// </summary>
		private void LoadCardViewData(bool newRow = false)
		{
			mCardEditorLock++;
			try
			{
				VisualRow row = newRow ? mVisualDataSet.CreateRow() : GetFocusedGridRow();
				// No selected row, for example an empty result: every field is set to null and
				// disabled.
				if (row == null)
				{
					CardViewSetNoData(true);
					return;
				}

				// Relies on mCardViewFields having been built for the current mDataSet, so both
				// have the same count.
				for (int i = 0; i < mDataSet.Columns.Count; ++i)
				{
					if (newRow) mCardViewFields[i].SetEnabled(true);
					mCardViewFields[i].SetValue(row.Values[i]);
					if (!newRow && (mDataSet.Columns[i].IsPrimaryKey || mDataSet.Columns[i].IsClusteringKey))
					{
						mCardViewFields[i].SetEnabled(false);
					}
				}
			}
			finally
			{
				mCardEditorLock--;
				mCardViewChanged = false;
				mCardViewNewRow = false;
			}
		}

		/// <summary>
		/// Builds one grid row per column, with the label in column 0, the Null check box in column
		/// 1 and the editor in column 2. A partition key column named "id" gets the label "id
		/// (pkey)" and a tooltip ending in "primary key". mCardViewCreated is set in finally, so a
		/// null data set or a throwing editor still counts as built until SetData resets it.
		/// </summary>
		private void CreateCardViewIfNeeded()
		{
			if (mCardViewCreated) return;
			// BeginInit/EndInit bracket the bulk child additions so the grid is initialized once
			// after all rows are in place.
			mCardViewGrid.BeginInit();
			mCardEditorLock++;
			try
			{
				// Old fields are closed and their handlers detached before new ones are added, so
				// clicks and change events cannot reach stale fields.
				FreeCardViewControls();

				// Returning here still runs the finally block, leaving an empty card marked as
				// created.
				if (mDataSet == null) return;
				mCardViewGrid.RowDefinitions.Clear();
				for (int i = 0; i < mDataSet.Columns.Count; ++i)
				{
					RowDefinition rowDefinition = new RowDefinition(GridLength.Auto);
					mCardViewGrid.RowDefinitions.Add(rowDefinition);
					CassandraDataSetColumn dataColumn = mDataSet.Columns[i];
					TextBlock textBlock = new TextBlock {Text = dataColumn.ColumnName};
					textBlock.VerticalAlignment = VerticalAlignment.Center;
					textBlock.Margin = new Thickness(2, 0, 12, 0);
					textBlock.FontWeight = FontWeight.DemiBold;
					string tooltip = $"{dataColumn.ColumnName} {CassandraBuiltInTypeHelper.ToString(dataColumn.BuiltInType)}";
					if (dataColumn.IsPrimaryKey)
					{
						textBlock.Text += " (pkey)";
						tooltip += " primary key";
					}
					else if (dataColumn.IsClusteringKey)
					{
						textBlock.Text += " (ckey)";
						tooltip += " clustering key";
					}
					Grid.SetColumn(textBlock, 0);
					Grid.SetRow(textBlock, i);
					ToolTip.SetTip(textBlock, tooltip);
					mCardViewGrid.Children.Add(textBlock);

					CheckBox nullCheckBox = new CheckBox {Content = "Null", IsEnabled = mAllowEdit};
					Grid.SetColumn(nullCheckBox, 1);
					Grid.SetRow(nullCheckBox, i);
					mCardViewGrid.Children.Add(nullCheckBox);

					Control dataField = CreateFieldEditor(dataColumn);
					// The chained assignment also sets the label's margin to 2 on every side,
					// replacing the margin given to it above.
					dataField.Margin = textBlock.Margin = new Thickness(2, 2, 2, 2);
					Control panel = dataField;
					Button saveBlobButton = null;
					Button loadBlobButton = null;

					// Blob columns get Save and Load buttons docked to the right of the editor;
					// other columns place the editor in the grid directly.
					if (dataColumn.DataType == typeof(byte[]))
					    panel = CreateBlobButtons(dataField, out saveBlobButton, out loadBlobButton);

					Grid.SetColumn(panel, 2);
					Grid.SetRow(panel, i);
					mCardViewGrid.Children.Add(panel);

					// The blob buttons are null for non-blob columns, which FreeCardViewControls
					// checks before detaching their handlers.
					CardField cardField =
						new CardField(dataColumn, textBlock, nullCheckBox, dataField, saveBlobButton, loadBlobButton);
					cardField.OnValueChanged += CardField_ValueChanged;

					mCardViewFields.Add(cardField);
				}
			}
			finally
			{
				mCardEditorLock--;
				mCardViewCreated = true;
				mCardViewGrid.EndInit();
			}
		}

		/// <summary>
		/// With noData true, every field is cleared to null and disabled; with false, every field
		/// is enabled and cleared to null, ready for a new row.
		/// </summary>
		private void CardViewSetNoData(bool noData)
		{
			mCardEditorLock++;
			try
			{
				foreach (CardField field in mCardViewFields)
				{
					if (noData)
					{
						field.SetNullValue(true);
						field.SetEnabled(false);
					}
					else
					{
						field.SetEnabled(true);
						field.SetNullValue(true);
					}
				}
			}
			finally
			{
				mCardEditorLock--;
			}
		}

		/// <summary>
		/// Any field edit marks the card dirty. Changes reported while a load fills the fields are
		/// wiped by the flag resets in LoadCardViewData and SetData.
		/// </summary>
		private void CardField_ValueChanged(CardField sender)
		{
			mCardViewChanged = true;
			EnableButtons();
		}

		/// <summary>
		/// Chooses an editor from the column's CLR type. Whole numbers and floating types get
		/// NumericUpDown with the matching parse style, and bool gets a CheckBox.
		/// IsNumericAsTextEdit types are checked before string and get a right-aligned TextBox.
		/// Strings get a tall multi-line box for text, varint and collection types, or a
		/// fixed-width single-line box for the listed scalar types. Any other CLR type throws
		/// NotSupportedException.
		/// </summary>
		private Control CreateFieldEditor(CassandraDataSetColumn dataColumn)
		{
			Type dataType = dataColumn.DataType;
			if (dataType == typeof(int) || dataType == typeof(long) || dataType == typeof(short) || dataType == typeof(sbyte))
			{
				return new NumericUpDown { ParsingNumberStyle = NumberStyles.Integer, Width = 300, HorizontalAlignment = HorizontalAlignment.Left, IsReadOnly = !mAllowEdit};
			}

			if (dataType == typeof(double) || dataType == typeof(float))
			{
				return new NumericUpDown { ParsingNumberStyle = NumberStyles.Float, Width = 300, HorizontalAlignment = HorizontalAlignment.Left, IsReadOnly = !mAllowEdit };
			}

			if (dataType == typeof(bool))
			{
				return new CheckBox { HorizontalAlignment = HorizontalAlignment.Left, IsEnabled = mAllowEdit };
			}

			if (CardField.IsNumericAsTextEdit(dataType))
			{
				return new TextBox { HorizontalContentAlignment = HorizontalAlignment.Right, HorizontalAlignment = HorizontalAlignment.Left, IsReadOnly = !mAllowEdit };
			}

			if (dataType == typeof(string))
			{
				switch (dataColumn.BuiltInType)
				{
					case CassandraBuiltInType.Ascii:
					case CassandraBuiltInType.Text:
					case CassandraBuiltInType.Varchar:
					case CassandraBuiltInType.Varint:
					case CassandraBuiltInType.Map:
					case CassandraBuiltInType.Set:
					case CassandraBuiltInType.List:
					case CassandraBuiltInType.Tuple:
						return new TextBox { Height = 60, IsReadOnly = !mAllowEdit, HorizontalAlignment = HorizontalAlignment.Stretch, AcceptsReturn = true};
					case CassandraBuiltInType.Inet:
					case CassandraBuiltInType.Timestamp:
					case CassandraBuiltInType.Time:
					case CassandraBuiltInType.Timeuuid:
					case CassandraBuiltInType.Uuid:
					case CassandraBuiltInType.UserType:
					case CassandraBuiltInType.Date:
						return new TextBox { Width = 300, HorizontalAlignment = HorizontalAlignment.Left, IsReadOnly = !mAllowEdit};
					case CassandraBuiltInType.Custom:
					case CassandraBuiltInType.Blob:
					case CassandraBuiltInType.Counter:
					case CassandraBuiltInType.Decimal:
					case CassandraBuiltInType.Duration:
						// These built-in types are not accepted in a string column; the exception
						// escapes CreateCardViewIfNeeded.
						throw new ArgumentOutOfRangeException();
					default:
						throw new ArgumentOutOfRangeException();
				}
			}

			if (dataType == typeof(byte[]))
			{
				return new TextBox { Height = 60, IsReadOnly = !mAllowEdit, TextWrapping = TextWrapping.Wrap};
			}

			throw new NotSupportedException($"{dataType.Name} data type not supported.");
		}

		/// <summary>
		/// Writes the current value of the field whose Save button was clicked to the chosen file,
		/// creating or overwriting it. A cancelled dialog returns a null or empty name and nothing
		/// is written. Failures, including a value that is not a byte array, are shown in the error
		/// dialog.
		/// </summary>
		private async void SaveBlob_Click(object sender, RoutedEventArgs e)
		{
			SaveFileDialog saveFileDialog = new SaveFileDialog();
			saveFileDialog.Filters.Add(BlobFilter);
			string fileName = await saveFileDialog.ShowAsync(FormBase.ParentWindow);
			if (string.IsNullOrEmpty(fileName))
				return;

            try
			{
				using (FileStream s = new FileStream(fileName, FileMode.Create))
				{
					// Finds the field by comparing button references; First throws if none
					// matches, and that exception is caught below.
					CardField cardField = mCardViewFields.Where(f => f.SaveBlobButton == sender).First();
					byte[] buf = (byte[])cardField.GetValue();
					s.Write(buf, 0, buf.Length);
					s.Close();
				}
			}
			catch (Exception ex)
			{
				var errorDialog = mDIContainer.Resolve<IErrorDialogView>();
				await errorDialog.ShowErrorAsync(ex.Message, string.Empty);
			}
		}

		/// <summary>
		/// Returns a DockPanel with the Save/Load buttons docked right and the editor filling the
		/// rest; both buttons are wired here and unwired in FreeCardViewControls.
		/// </summary>
		private Control CreateBlobButtons(Control dataField, out Button saveBlobButton, out Button loadBlobButton)
		{
			saveBlobButton = new Button { Content = "Save...", IsEnabled = mAllowEdit };
			loadBlobButton = new Button { Content = "Load...", IsEnabled = mAllowEdit };
			saveBlobButton.Click += SaveBlob_Click;
			loadBlobButton.Click += LoadBlob_Click;
			var buttons = new StackPanel { Orientation = Orientation.Horizontal, Children = { saveBlobButton, loadBlobButton } };
			DockPanel.SetDock(buttons, Dock.Right);
			return new DockPanel { Children = { buttons, dataField } };
		}

		/// <summary>
		/// Reads the whole chosen file into memory and puts it into the field whose Load button was
		/// clicked. The field is marked non-null before the value is set, and the card is marked
		/// dirty so Apply and Cancel become available. Read and open errors go to the error dialog.
		/// </summary>
		private async void LoadBlob_Click(object sender, RoutedEventArgs e)
		{
			OpenFileDialog openFileDialog = new OpenFileDialog();
			openFileDialog.AllowMultiple = false;
			openFileDialog.Filters.Add(BlobFilter);
			string[] files = await openFileDialog.ShowAsync(FormBase.ParentWindow);
			// Proceeds only when exactly one file was chosen; a cancelled dialog gives null.
			if (files == null || files.Length != 1)
				return;

			try
			{
				using (FileStream s = new FileStream(files[0], FileMode.Open))
				{
					byte[] buf = new byte[s.Length];
					s.Read(buf, 0, (int)s.Length);
					CardField cardField = mCardViewFields.Where(f => f.LoadBlobButton == sender).First();
					cardField.SetNullValue(false);
					cardField.SetValue(buf);
					mCardViewChanged = true;
					EnableButtons();
				}
			}
			catch (Exception ex)
			{
				var errorDialog = mDIContainer.Resolve<IErrorDialogView>();
				await errorDialog.ShowErrorAsync(ex.Message, string.Empty);
			}
		}

		/// <summary>
		/// Closes every field and removes its handlers, then empties both the grid children and the
		/// field list so indexes restart at 0 for the next build.
		/// </summary>
		private void FreeCardViewControls()
		{
			foreach (CardField field in mCardViewFields)
			{
				field.Close();
				field.OnValueChanged -= CardField_ValueChanged;
			    if (field.SaveBlobButton != null) field.SaveBlobButton.Click -= SaveBlob_Click;
			    if (field.LoadBlobButton != null) field.LoadBlobButton.Click -= LoadBlob_Click;
			}
			mCardViewGrid.Children.Clear();
			mCardViewFields.Clear();
		}

		/// <summary>
		/// Clears the grid and then, when data exists, wraps it in a new VisualDataSet and binds
		/// one text column per data-set column. Column i binds the path "Values[i]" one-way through
		/// DataGridValueConverter; for example, column 2 binds "Values[2]". The first row is
		/// selected so the card view and navigation have a current row.
		/// </summary>
		private void CreateTableView()
		{
			mDataGrid.Columns.Clear();
			mVisualDataSet = null;
			mDataGrid.ItemsSource = null;
			if (mDataSet== null) return;
			mVisualDataSet = new VisualDataSet(mDataSet);
			mVisualDataSet.AddRows(mDataSet.GetRows());
			mDataGrid.ItemsSource = mVisualDataSet.Rows;
			for (int i = 0; i <  mDataSet.Columns.Count; i++)
			{
				Binding binding = new Binding($"Values[{i}]", BindingMode.OneWay);
				binding.Converter =  new DataGridValueConverter();
				DataGridTextColumn dataGridTextColumn = new DataGridTextColumn
                    {Header = (mDataSet.Columns[i].ColumnName), Binding = ( binding), MaxWidth = 500};
				mDataGrid.Columns.Add(dataGridTextColumn);
			}

			// With no rows, nothing is selected and SelectedIndex stays -1.
			if (mVisualDataSet.Rows.Count > 0) mDataGrid.SelectedItem = mVisualDataSet.Rows[0];
		}

		private void TableView_Checked(object sender, RoutedEventArgs e)
		{
		 if (!mViewModeLock)		SetViewMode(ViewMode.Table);
		}

		private void CardView_Checked(object sender, RoutedEventArgs e)
		{
			if (!mViewModeLock) SetViewMode(ViewMode.Card);
		}

		/// <summary>
		/// The card follows the grid selection only in card mode and outside a locked load or
		/// rebuild.
		/// </summary>
		private void Grid_SelectionChanged(object sender, SelectionChangedEventArgs e)
		{
			if (mViewMode == ViewMode.Card && mCardEditorLock == 0) LoadCardViewData();
			EnableButtons();
		}

		/// <summary>
		/// Only stores the flag; it is read when the context menu opens.
		/// </summary>
		public void SetHasTable(bool hasTable)
		{
			mHasTable = hasTable;
		}

		/// <summary>
		/// In card mode, ensures the card is built, switches the tab, syncs both toggles and loads
		/// the focused row; table mode only switches the tab and toggles. The lock stops the toggle
		/// Checked handlers from re-entering this method.
		/// </summary>
		private void SetViewMode(ViewMode viewMode)
		{
			mViewModeLock = true;

			mViewMode = viewMode;
			switch (mViewMode)
			{
				case ViewMode.Card:
					CreateCardViewIfNeeded();
					mDataTabControl.SelectedItem = mCardTab;
					mCardViewButton.IsChecked = true;
					mTableViewButton.IsChecked = false;
					LoadCardViewData();
					break;
				case ViewMode.Table:
					mDataTabControl.SelectedItem = mTableTab;
					mCardViewButton.IsChecked = false;
					mTableViewButton.IsChecked = true;
					break;
			}

			mViewModeLock = false;
		}

		/// <summary>
		/// Hides every editing control, in the toolbar and in the menu, when editing is not
		/// allowed.
		/// </summary>
		private void ShowHideButtons()
		{
			mSeparator1.IsVisible = mAllowEdit;
			mEditRowButton.IsVisible = mAllowEdit;
			mAddNewRowButton.IsVisible =
			mAddNewRowButton2.IsVisible = mAllowEdit;
			mDeleteRowButton.IsVisible =
			mDeleteRowButton2.IsVisible = mAllowEdit;
			mSeparator2.IsVisible = mAllowEdit;
			mApplyChangesButton.IsVisible = mAllowEdit;
			mCancelButton.IsVisible = mAllowEdit;
		}

		/// <summary>
		/// Recomputes enabled states from the data, the grid selection and the card's change flags;
		/// pending changes exist only in card mode. First and Prev need an index above 0, while
		/// Next and Last need a selection that is not the last row. For example, with 5 rows and
		/// index 4, Next and Last are off, and at index -1 all four are off.
		/// </summary>
		private void EnableButtons()
		{
			int focusedIndex = mDataGrid.SelectedIndex;
			bool hasSelection = mVisualDataSet != null && mDataGrid.SelectedItems.Count > 0;

			bool hasChanges;
			switch (mViewMode)
			{
				case ViewMode.Table:
					hasChanges = false;
					break;
				case ViewMode.Card:
					hasChanges = mCardViewChanged || mCardViewNewRow;
					break;
				default:
					hasChanges = false;
					break;
			}

			mGotoFirstRowButton.IsEnabled = 
			mGotoPrevRowButton.IsEnabled = mVisualDataSet != null && !hasChanges && focusedIndex > 0;
			mGotoLastRowButton.IsEnabled =
			mGotoNextRowButton.IsEnabled = mVisualDataSet != null && !hasChanges && focusedIndex != -1 && focusedIndex != mVisualDataSet.Rows.Count - 1;

			mEditRowButton.IsEnabled = mVisualDataSet != null && !hasChanges;
			mAddNewRowButton.IsEnabled =
			mAddNewRowButton2.IsEnabled = mVisualDataSet != null && !hasChanges;
			mDeleteRowButton.IsEnabled =
			mDeleteRowButton2.IsEnabled =
			mDeleteRowButton2.IsVisible = mAllowEdit && hasSelection && !hasChanges;

			mApplyChangesButton.IsEnabled =
			mCancelButton.IsEnabled = hasChanges;

			mTableViewButton.IsEnabled =
			mCardViewButton.IsEnabled = !hasChanges;
			
			// The new-row state takes priority over the changed state in the label.
			mRowStateLabel.Text = mCardViewNewRow ? "New row" : mCardViewChanged ? "Changed" : string.Empty;
		}

		private void First_Click(object sender, RoutedEventArgs e)
		{
			mDataGrid.SelectedIndex = 0;
			ScrollGridToFocusedRow();
		}

		private void Prev_Click(object sender, RoutedEventArgs e)
		{
			// Prev and Next step the index without bounds checks; EnableButtons disables them at
			// the ends.
			mDataGrid.SelectedIndex--;
			ScrollGridToFocusedRow();
		}

		private void Last_Click(object sender, RoutedEventArgs e)
		{
			mDataGrid.SelectedIndex = mVisualDataSet.Rows.Count - 1 ;
			ScrollGridToFocusedRow();
		}

		private void Next_Click(object sender, RoutedEventArgs e)
		{
			mDataGrid.SelectedIndex++;
			ScrollGridToFocusedRow();
		}

		private void ScrollGridToFocusedRow()
		{
			mDataGrid.ScrollIntoView(mDataGrid.SelectedItem, null);
		}

		/// <summary>
		/// Switches to card mode, enables and clears all fields, and loads a blank row. The new-row
		/// flag is set only after LoadCardViewData, because that method clears it.
		/// </summary>
		private void AddRow_Click(object sender, RoutedEventArgs e)
		{
			if (mViewMode == ViewMode.Table) SetViewMode(ViewMode.Card);
			CardViewSetNoData(false);
			LoadCardViewData(true);
			mCardViewNewRow = true;
			EnableButtons();
		}

		/// <summary>
		/// Editing happens in the card view, so this only switches the view mode.
		/// </summary>
		private void EditRow_Click(object sender, RoutedEventArgs e)
		{
			if (mViewMode == ViewMode.Table) SetViewMode(ViewMode.Card);
		}

		/// <summary>
		/// In table mode every selected row is deleted; in card mode only the focused row is
		/// deleted. After confirmation, RowDeleting is raised per row and the row is removed only
		/// if the call did not throw. The first failure is shown and stops the loop: with 3 rows
		/// and a throw on the second, only the first is removed.
		/// </summary>
		private async void DeleteRow_Click(object sender, RoutedEventArgs e)
		{
			IList<VisualRow> rows;
			if (mViewMode == ViewMode.Table) rows = GetSelectedGridRows();
			else
			{
				rows = new List<VisualRow>();
				VisualRow row = GetFocusedGridRow();
				if (row != null) rows.Add(row);
			}

			if (rows.Count == 0) return;

			string msg = rows.Count == 1
				? "Do you really wish to delete row?"
				: $"Do you really wish to delete {rows.Count} selected rows?";

			var form = mDIContainer.Resolve<IConfirmationDialogView>();
			if (!await form.ShowYesNoDialogAsync(msg))
			{
				return;
			}

			foreach (VisualRow row in rows)
			{
				try
				{
					RowDeleting?.Invoke(GetColumnNames(), row.Values);
				}
				catch (Exception ex)
				{
					var errorDialog = mDIContainer.Resolve<IErrorDialogView>();
					await errorDialog.ShowErrorAsync(ex.Message, string.Empty);
					break;
				}
				mVisualDataSet.Rows.Remove(row);
			}
			EnableButtons();
		}

		/// <summary>
		/// The names follow column order, matching the positions in each row's Values.
		/// </summary>
		private string[] GetColumnNames()
		{
			return mDataSet.Columns.Select(c => c.ColumnName).ToArray();
		}

		/// <summary>
		/// Only card mode has anything to save; a failed save is shown in the error dialog and
		/// leaves the card's flags as they were.
		/// </summary>
		private async void ApplyChanges_Click(object sender, RoutedEventArgs e)
		{
			switch (mViewMode)
			{
				case ViewMode.Table:
					break;
				case ViewMode.Card:
					try { SaveRowFromCardView(); }
					catch (Exception ex)
					{
						var errorDialog = mDIContainer.Resolve<IErrorDialogView>();
						await errorDialog.ShowErrorAsync(ex.Message, string.Empty);
					}
					break;
			}

			EnableButtons();
		}

		/// <summary>
		/// In card mode, reloading the focused row discards both field edits and a pending new row,
		/// since the load clears both flags.
		/// </summary>
		private void CancelChanges_Click(object sender, RoutedEventArgs e)
		{
			switch (mViewMode)
			{
				case ViewMode.Table:
					break;
				case ViewMode.Card:
					LoadCardViewData();
					break;
			}
			EnableButtons();
		}

		/// <summary>
		/// Builds a fresh row from the card fields and raises RowUpdating with the names, values
		/// and the new-row flag. A false result returns early and keeps the card dirty. A new row
		/// is appended and selected, which in card mode reloads the card from that row. An edited
		/// row has its Values replaced by the new row's array.
		/// </summary>
		private void SaveRowFromCardView()
		{
			VisualRow row = mVisualDataSet.CreateRow();
			List<string> fieldNames = new List<string>();
			List<object> fieldValues = new List<object>();

			for (int i = 0; i < mDataSet.Columns.Count; i++)
			{
				fieldNames.Add(mDataSet.Columns[i].ColumnName);
				object fieldValue = mCardViewFields[i].GetValue();
				row.Values[i] = fieldValue;
				fieldValues.Add(fieldValue);
			}

			if (!RowUpdating.Invoke(fieldNames.ToArray(), fieldValues.ToArray(), mCardViewNewRow)) return;
			if (mCardViewNewRow)
			{
				mVisualDataSet.Rows.Add(row);
				mDataGrid.SelectedItem = row;
				ScrollGridToFocusedRow();
			}
			else
			{
				VisualRow focusedRow = GetFocusedGridRow();
				focusedRow.Values = row.Values;
			}

			mCardViewChanged = false;
			mCardViewNewRow = false;
		}

		/// <summary>
		/// Null when the grid has no selection.
		/// </summary>
		private VisualRow GetFocusedGridRow()
		{
			return (VisualRow)mDataGrid.SelectedItem;
		}

		private IList<VisualRow> GetSelectedGridRows()
		{
			return mDataGrid.SelectedItems.Cast<VisualRow>().Select(item => item).ToList();
		}

		private void InitializeComponent()
		{
			AvaloniaXamlLoader.Load(this);
		}

	    /// <summary>
	    /// Refreshes the menu on each open. Copy Value is always hidden, the copy items need a
	    /// selection, and Paste needs a table plus a non-empty shared buffer. Headers show counts:
	    /// 3 selected rows give "Copy 3 Selected Rows". The CQL items are shown only with a table,
	    /// and the three generators need a selection.
	    /// </summary>
	    private void DataGridContextMenuOpened(object sender, RoutedEventArgs e)
	    {
		    mCopyValueToClipboardMenuItem.IsVisible = false;
		    int selectedCount = GetSelectedGridRows().Count;
		    mCopyRowMenuItem.IsEnabled = mCopyRowMenuItem.IsVisible = selectedCount > 0;
		    mCopyRowMenuItem.Header = selectedCount > 1
			    ? $"Copy {selectedCount} Selected Rows"
			    : "Copy Row";
		    mCopyRowWithHeaderMenuItem.IsEnabled = mCopyRowWithHeaderMenuItem.IsVisible = selectedCount > 0;
		    mCopyRowWithHeaderMenuItem.Header = selectedCount > 1
			    ? $"Copy {selectedCount} Selected Rows with Headers"
			    : "Copy Row with Headers";
		    mPasteRowMenuItem.IsEnabled = mPasteRowMenuItem.IsVisible = mHasTable && gCopiedRows.Count > 0;
		    mPasteRowMenuItem.Header = gCopiedRows.Count > 1
			    ? $"Paste {gCopiedRows.Count} Rows"
			    : "Paste Row";

		    mGenerateInsertRowsMenuItem.IsVisible =
			    mGenerateUpdateRowsMenuItem.IsVisible =
				    mGenerateDeleteRowsMenuItem.IsVisible = 
					    mGenerateCqlMenuItem.IsVisible = mHasTable;
		    mGenerateInsertRowsMenuItem.IsEnabled =
			    mGenerateUpdateRowsMenuItem.IsEnabled =
				    mGenerateDeleteRowsMenuItem.IsEnabled = mHasTable && selectedCount != 0;
	    }

	    /// <summary>
	    /// Raises the matching event with the Values of each selected row as a lazy LINQ projection
	    /// over the selected list.
	    /// </summary>
	    private void GenerateInsertRows_Click(object sender, RoutedEventArgs e)
        {
	        IList<VisualRow> selectedRows = GetSelectedGridRows();
	        GenerateInsert(selectedRows.Select(r=>r.Values));
        }

	    private void GenerateUpdateRows_Click(object sender, RoutedEventArgs e)
	    {
		    IList<VisualRow> selectedRows = GetSelectedGridRows();
		    GenerateUpdate(selectedRows.Select(r=>r.Values));
	    }

	    private void GenerateDeleteRows_Click(object sender, RoutedEventArgs e)
	    {
			IList<VisualRow> selectedRows = GetSelectedGridRows();
		    GenerateDelete(selectedRows.Select(r=>r.Values));
        }

	    private void CopyRowWithHeader_Click(object sender, RoutedEventArgs e)
	    {
		    CopyRowsToClipboard(true);
	    }

	    private void CopyRow_Click(object sender, RoutedEventArgs e)
	    {
		    CopyRowsToClipboard(false);
	    }

	    /// <summary>
	    /// Adds each copied row as a new row by matching column names. Copied columns missing from
	    /// this table are skipped, and table columns not in the copy keep the values from
	    /// CreateRow. Copying [id, name, age] into [id, name, email] fills id and name. If no names
	    /// match, an error is shown and pasting stops; since the names are shared, that happens on
	    /// the first row. A RowUpdating exception also stops the remaining rows.
	    /// </summary>
	    private async void PasteRow_Click(object sender, RoutedEventArgs e)
	    {
		    if (gCopiedFieldNames.Count == 0 || gCopiedRows.Count == 0 || RowUpdating == null) return;

		    foreach (List<object> row in gCopiedRows)
		    {
			    VisualRow newRow = mVisualDataSet.CreateRow();
			    bool hasSameFields = false;

			    for (int i = 0; i < gCopiedFieldNames.Count; ++i)
			    {
					string fieldName = gCopiedFieldNames[i];
					int destColumnIndex = mDataSet.Columns.FindIndex(fn => fn.ColumnName == fieldName);
				    if (destColumnIndex == -1) continue;

				    newRow.Values[destColumnIndex] = row[i];
				    hasSameFields = true;
			    }

			    if (!hasSameFields)
			    {
					var errorDialog = mDIContainer.Resolve<IErrorDialogView>();
				    await errorDialog.ShowErrorAsync("Unable to paste rows.\nDestination table doesn't have similar columns.", string.Empty);
					break;
			    }

			    try
			    {
				    // Passes true as the new-row flag; the row enters the grid only when the
				    // handler returns true.
				    if (RowUpdating.Invoke(GetColumnNames(), newRow.Values, true)) mVisualDataSet.Rows.Add(newRow);
			    }
			    catch (Exception ex)
			    {
					var errorDialog = mDIContainer.Resolve<IErrorDialogView>();
				    await errorDialog.ShowErrorAsync(ex.Message, string.Empty);
					break;
			    }
		    }
	    }

	    /// <summary>
	    /// Empties the shared copy buffer, so Paste stays disabled until rows are copied again.
	    /// </summary>
	    private void CopyValueToClipboard_Click(object sender, RoutedEventArgs e)
	    {
		    ClearCopiedRows();
	    }

	    /// <summary>
	    /// Clears the shared buffer, then stores the column names and the raw selected row values
	    /// for pasting. The clipboard gets tab-separated text with each value formatted by
	    /// TableValueToCql, one line per row, and a header line first when withHeader is set. With
	    /// no selection it returns after clearing, so any earlier copy is lost.
	    /// </summary>
	    private void CopyRowsToClipboard(bool withHeader)
	    {
		    ClearCopiedRows();
		    IList<VisualRow> selectedRows = GetSelectedGridRows();
		    if (selectedRows.Count == 0) return;

		    StringBuilder sb = new StringBuilder();

		    for (int i = 0; i < mDataSet.Columns.Count; ++i)
		    {
			    gCopiedFieldNames.Add(mDataSet.Columns[i].ColumnName);
					if (!withHeader) continue;
			    sb.Append(mDataSet.Columns[i].ColumnName);
			    if (i != mDataSet.Columns.Count - 1) sb.Append('\t');
		    }

		    foreach (VisualRow selectedRow in selectedRows)
		    {
			    // Starts a new line before each row except the first, unless a header line has
			    // already been written.
			    if (sb.Length != 0) sb.AppendLine();
				List<object> rowValues = new List<object>();
				gCopiedRows.Add(rowValues);

				for (int i = 0; i < mDataSet.Columns.Count; ++i)
				{
					rowValues.Add(selectedRow.Values[i]);
					sb.Append(DataTableConstructor.TableValueToCql(selectedRow.Values[i], mDataSet.Columns[i].BuiltInType));
					if (i != mDataSet.Columns.Count - 1) sb.Append('\t');
				}
		    }

		    Clipboard.SetText(sb.ToString());
	    }

	    /// <summary>
	    /// Static because the buffers are shared by all editor instances; clearing here empties
	    /// them for every instance.
	    /// </summary>
	    private static void ClearCopiedRows()
	    {
		    gCopiedFieldNames.Clear();
		    gCopiedRows.Clear();
	    }
    }
}
