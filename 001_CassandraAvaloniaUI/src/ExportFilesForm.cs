/*
 * Hosts a step-by-step export window in which the user picks tables, chooses CSV, JSON, XML or
 * Excel, sets options for that format and then follows a per-table progress grid and a log. The
 * parameterless constructor loads the markup and finds the raw controls. The factory constructor
 * wraps them in view-control objects that a presenter reads and drives. The presenter moves
 * between pages with SelectPage, fills the table lists with SetTables, resets progress with
 * StartImport and then feeds SetMessages batches, which may come from any thread. User table picks
 * go out through OnTableSelected and OnTableUnselected, except while SetTables is rebuilding the
 * lists.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Drawing;
using System.Globalization;
using System.Linq;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;
using ALRATO.Views.AvaloniaUI;
using NoSQLManager.Cassandra.Views;

namespace Cassandra.AvaloniaUI
{
   [Obfuscation(Exclude = true, ApplyToMembers = true)]
   public class ExportFilesForm : ChildFormBase, IExportFileView, IWindowView
   {
      #region Fields
      /// <summary>
      /// Nonzero while SetTables rebuilds the dual list, so the DualList add events it causes are
      /// not forwarded as user selections; a counter rather than a bool lets nested locks unwind
      /// correctly.
      /// </summary>
      private int mLockTablesChanged;
      /// <summary>
      /// One row per table given to StartImport; SetMessages finds rows here by table name, and the
      /// grid is bound to this same collection instance.
      /// </summary>
      private readonly ObservableCollection<ProgressItem> mProgressItems;
      private readonly TabControl mMainTabControl;
      private readonly TabItem mTablesTab;
      private readonly TabItem mFileFormatTab;
      private readonly TabItem mCsvOptionsTab;
      private readonly TabItem mJsonOptionsTab;
      private readonly TabItem mXmlOptionsTab;
      private readonly TabItem mExcelOptionsTab;
      private readonly TabItem mLogTab;
      private readonly DualList mTablesDualList;
      private readonly DataGrid mProgressGrid;
      private readonly LogViewControl mLog;
      private readonly TextBlock mExportFileLabel;
      private readonly SaveFileControl mExportFileControl;
      private readonly OpenDirectoryControl mExportDirControl;
      private readonly CheckBox mOverwriteExistedFilesControl;
      #endregion

      #region Constructors
      /// <summary>
      /// Resolves every named control from the loaded markup; the view-control properties stay null
      /// unless the factory constructor is used.
      /// </summary>
      public ExportFilesForm()
      {
         // Must run before any FindControlEx call, because the controls only exist once the markup
         // has been loaded.
         InitializeComponent();
         mMainTabControl = this.FindControlEx<TabControl>("mainTabControl");

         mTablesTab = this.FindControlEx<TabItem>("tablesTab");
         mFileFormatTab = this.FindControlEx<TabItem>("fileFormatTab");
         mCsvOptionsTab = this.FindControlEx<TabItem>("csvOptionsTab");
         mJsonOptionsTab = this.FindControlEx<TabItem>("jsonOptionsTab");
         mXmlOptionsTab = this.FindControlEx<TabItem>("xmlOptionsTab");
         mExcelOptionsTab = this.FindControlEx<TabItem>("excelOptionsTab");
         mLogTab = this.FindControlEx<TabItem>("logTab");

         mTablesDualList = this.FindControlEx<DualList>("tablesDualList");
         // Forwarded only when unlocked, so programmatic moves made by SetTables raise no events.
         mTablesDualList.OnItemSelected += itemCaption =>
         {
            if (mLockTablesChanged == 0)
               OnTableSelected?.Invoke(itemCaption);
         };
         mTablesDualList.OnItemUnselected += itemCaption =>
         {
            if (mLockTablesChanged == 0)
               OnTableUnselected?.Invoke(itemCaption);
         };

         mExportFileLabel = this.FindControlEx<TextBlock>("exportFileLabel");
         mExportFileControl = this.FindControlEx<SaveFileControl>("exportFileName");
         mExportDirControl = this.FindControlEx<OpenDirectoryControl>("exportDirName");
         mOverwriteExistedFilesControl = this.FindControlEx<CheckBox>("overwriteExistedFiles");

         mProgressItems = new ObservableCollection<ProgressItem>();
         mProgressGrid = this.FindControlEx<DataGrid>("progressGrid");
         // Binding the observable collection once lets Clear and Add in StartImport update the
         // grid without reassigning ItemsSource.
         mProgressGrid.ItemsSource = mProgressItems;

         mLog = this.FindControlEx<LogViewControl>("logBox");

         // The tab strip gets the hiddenHeader class; pages are switched in code through
         // SelectPage rather than by tab clicks.
         mMainTabControl.Classes.Add("hiddenHeader");
      }

      /// <summary>
      /// Chains to the parameterless constructor so the raw controls and fields are set before they
      /// are wrapped here.
      /// </summary>
      public ExportFilesForm(IViewControlFactory viewControlFactory) : this()
      {
         ExecuteButton = viewControlFactory.Create(this.FindControlEx<Button>("executeButton"));
         AbortButton = viewControlFactory.Create(this.FindControlEx<Button>("stopButton"));
         NextButton = viewControlFactory.Create(this.FindControlEx<Button>("nextButton"));
         PrevButton = viewControlFactory.Create(this.FindControlEx<Button>("prevButton"));

         CsvExport = viewControlFactory.Create(this.FindControlEx<RadioButton>("exportCsvFile"));
         JsonExport = viewControlFactory.Create(this.FindControlEx<RadioButton>("exportJsonFile"));
         XmlExport = viewControlFactory.Create(this.FindControlEx<RadioButton>("exportXmlFile"));
         ExcelExport = viewControlFactory.Create(this.FindControlEx<RadioButton>("exportExcelFile"));

         CsvFieldDelimiter = viewControlFactory.Create(this.FindControlEx<ComboBox>("csvColumnsDelimiter"), null);
         CsvLineDelimiter = viewControlFactory.Create(this.FindControlEx<ComboBox>("csvLinesDelimiter"), null);
         CsvFileEncoding = viewControlFactory.Create(this.FindControlEx<ComboBox>("csvFileEncoding"), null);
         CsvExportFieldNames = viewControlFactory.Create(this.FindControlEx<CheckBox>("csvExportColumnNames"));
         CsvQuoteChar = viewControlFactory.Create(this.FindControlEx<ComboBox>("csvQuoteChar"), null);

         JsonPrettyFormat = viewControlFactory.Create(this.FindControlEx<CheckBox>("jsonUsePrettyFormat"));
         JsonFileEncoding = viewControlFactory.Create(this.FindControlEx<ComboBox>("jsonFileEncoding"), null);
         JsonWriteAsArray = viewControlFactory.Create(this.FindControlEx<CheckBox>("jsonWriteDocsAsArray"));

         XmlUseIndents = viewControlFactory.Create(this.FindControlEx<CheckBox>("xmlUseIndents"));
         XmlFileEncoding = viewControlFactory.Create(this.FindControlEx<ComboBox>("xmlFileEncoding"), null);

         ExcelSheetName = viewControlFactory.Create(this.FindControlEx<TextBox>("excelSheetName"), null);
         ExcelExportFieldNames = viewControlFactory.Create(this.FindControlEx<CheckBox>("excelExportColumnNames"));

         OutputFolder = viewControlFactory.Create(mExportDirControl, null);
         OutputFile = viewControlFactory.Create(mExportFileControl, null);
         // When the single-file control is shown or hidden, the label and checkbox switch between
         // wording for one output file and for several files in a folder.
         OutputFile.OnVisibleChanged += (c) =>
         {
            mExportFileLabel.Text = OutputFile.Visible ? "Output file" : "Output folder";
            mOverwriteExistedFilesControl.Content = OutputFile.Visible ? "Overwrite existed file" : "Overwrite existed files";
         };
         OverwriteExistedFiles = viewControlFactory.Create(mOverwriteExistedFilesControl);

         // Sets the initial save-dialog filter from whichever format radio button the markup
         // starts checked.
         ExportTypeChanged();
      }
      #endregion


      #region ExportFileView Members
      public void SelectPage(ExportFileViewPage page)
      {
         // The ExportOptions3 page depends on the chosen format. Excel is the fallback when none of
         // CSV, JSON or XML is checked.
         mMainTabControl.SelectedItem = page switch
         {
            ExportFileViewPage.Tables1 => mTablesTab,
            ExportFileViewPage.ExportType2 => mFileFormatTab,
            ExportFileViewPage.ExportOptions3 => CsvExport.Value ? mCsvOptionsTab :
               JsonExport.Value ? mJsonOptionsTab :
               XmlExport.Value ? mXmlOptionsTab : mExcelOptionsTab,
            ExportFileViewPage.Log4 => mLogTab,
            _ => throw new ArgumentOutOfRangeException(nameof(page))
         };
      }

      /// <summary>
      /// Tables present in both sequences go to the right-hand (selected) side and all others to
      /// the left; selected names missing from availableTables are dropped, and a duplicate name is
      /// added once per occurrence.
      /// </summary>
      public void SetTables(IEnumerable<string> availableTables, IEnumerable<string> selectedTables)
      {
         mLockTablesChanged++;
         // Copied into a list so Contains can run once per available table without re-enumerating
         // the caller's sequence.
         List<string> selectedTablesList = new List<string>(selectedTables);
         mTablesDualList.Clear();
         foreach (string item in availableTables)
         {
            if (selectedTablesList.Contains(item))
               mTablesDualList.AddItemToRight(item);
            else
               mTablesDualList.AddItemToLeft(item);
         }
         mLockTablesChanged--;
      }

      /// <summary>
      /// Resets the run: empties the grid and the log, then adds one row per table, each starting
      /// as "Waiting" with an empty row count.
      /// </summary>
      public void StartImport(IEnumerable<string> tables)
      {
         mProgressItems.Clear();
         mLog.LogText = string.Empty;

         foreach (string item in tables)
            mProgressItems.Add(new ProgressItem(item));
      }

      public void SetMessages(IEnumerable<ExportFileViewMessage> messages)
      {
         // Batches may arrive from a worker thread; the call re-posts itself onto the UI thread
         // with the same sequence, so the messages are only enumerated there.
         if (!Dispatcher.UIThread.CheckAccess())
         {
            Dispatcher.UIThread.Post(() => SetMessages(messages), DispatcherPriority.Normal);
         }
         else
         {
            // Tracks the last row in this batch whose state became "Exporting", so only that row
            // is selected once the batch is done.
            ProgressItem currentExportingItem = null;
            foreach (ExportFileViewMessage msg in messages)
            {
               // Errors, important messages and plain text go to the log with a newline; state and
               // progress messages update only the grid row.
               if (msg.IsError)
               {
                  mLog.AppendError(msg.Message + Environment.NewLine);
                  mLog.ScrollDown();
               }
               else if (msg.IsState || msg.IsProgress)
               {
                  // update progress items for current exporting table
                  ProgressItem item = mProgressItems.FirstOrDefault(item => (item.TableName == msg.TableName));

                  if (msg.IsState)
                  {
                     item.Status = msg.State;

                     if (msg.State == "Exporting")
                        currentExportingItem = item;
                  }

                  if (msg.IsProgress)
                  {
                     // With a known total, 250 of 1000 gives 25.0, stored as 25 and shown as "250
                     // of 1000"; the percentage only rises, so a later lower figure keeps the bar
                     // where it was. A zero total leaves the percentage alone and shows just the
                     // raw count.
                     if (msg.TotalRows != 0)
                     {
                        double msgRowsProcessedPercent = msg.ProcessedRows * 100d / msg.TotalRows;
                        if (msgRowsProcessedPercent > item.RowsProcessedPercent)
                           item.RowsProcessedPercent = (int)msgRowsProcessedPercent;
                        item.RowsProcessed = $"{msg.ProcessedRows} of {msg.TotalRows}";
                     }
                     else
                     {
                        item.RowsProcessed = msg.ProcessedRows.ToString(CultureInfo.InvariantCulture);
                     }
                  }
               }
               else if (msg.IsImportant)
               {
                  mLog.AppendImportant(msg.Message + Environment.NewLine);
                  mLog.ScrollDown();
               }
               else
               {
                  mLog.AppendText(msg.Message + Environment.NewLine);
                  mLog.ScrollDown();
               }
            }

            // Selecting the row marks the table now being exported; if the batch had no
            // "Exporting" state, the selection stays unchanged.
            if (currentExportingItem != null)
            {
               // set selection of current exporting table
               mProgressGrid.SelectedItem = currentExportingItem;
            }
         }
      }
      #endregion


      #region Private members
      private void InitializeComponent()
      {
         AvaloniaXamlLoader.Load(this);
      }

      /// <summary>
      /// Supplies the window icon from the shared image loader.
      /// </summary>
      protected override Bitmap GetGlyph()
      {
         return CassandraImageLoader.GetImage("export_table_data.png");
      }

      /// <summary>
      /// Sets the save-file filter as description|pattern pairs for the checked format. If no
      /// format is checked, the previous filter is kept.
      /// </summary>
      private void ExportTypeChanged()
      {
         if (CsvExport.Value)
            mExportFileControl.Filter = "CSV Files (*.csv)|*.csv|All Files (*.*)|*.*";
         else if (JsonExport.Value)
            mExportFileControl.Filter = "JSON Files (*.json)|*.json|All Files (*.*)|*.*";
         else if (XmlExport.Value)
            mExportFileControl.Filter = "XML Files (*.xml)|*.xml|All Files (*.*)|*.*";
         else if (ExcelExport.Value)
            mExportFileControl.Filter = "Excel Files (*.xlsx)|*.xlsx|All Files (*.*)|*.*";
      }

      /// <summary>
      /// Runs when a format option is clicked, so the file filter follows the user's choice.
      /// </summary>
      private void ExportType_Click(object sender, RoutedEventArgs e)
      {
         ExportTypeChanged();
      }
      #endregion


      #region Properties
      public IButtonViewControl NextButton { get; }
      public IButtonViewControl PrevButton { get; }
      public IButtonViewControl ExecuteButton { get; }
      public IButtonViewControl AbortButton { get; }

      public ICheckViewControl CsvExport { get; }
      public ICheckViewControl JsonExport { get; }
      public ICheckViewControl XmlExport { get; }
      public ICheckViewControl ExcelExport { get; }

      public IComboEditViewControl CsvFieldDelimiter { get; }
      public IComboEditViewControl CsvLineDelimiter { get; }
      public IComboEditViewControl CsvQuoteChar { get; }
      public ICheckViewControl CsvExportFieldNames { get; }
      public IComboEditViewControl CsvFileEncoding { get; }

      public ICheckViewControl JsonPrettyFormat { get; }
      public IComboEditViewControl JsonFileEncoding { get; }
      public ICheckViewControl JsonWriteAsArray { get; }

      public ICheckViewControl XmlUseIndents { get; }
      public IComboEditViewControl XmlFileEncoding { get; }

      public ICheckViewControl ExcelExportFieldNames { get; }
      public ITextViewControl ExcelSheetName { get; }

      public ITextViewControl OutputFolder { get; }
      public ITextViewControl OutputFile { get; }
      public ICheckViewControl OverwriteExistedFiles { get; }
      #endregion


      #region Events
      public event ExportFileViewTableSelectedDelegate OnTableSelected;
      public event ExportFileViewTableUnselectedDelegate OnTableUnselected;
      #endregion


      #region Internal classes
      /// <summary>
      /// Row model for the progress grid; its mutable fields are set only through SetAndNotify,
      /// inherited from ActiveItem.
      /// </summary>
      internal class ProgressItem : ActiveItem
      {
         #region Fields
         private string mStatus;
         private string mRowsProcessed;
         private int mRowsProcessedPercent;
         #endregion

         #region Constructors
         public ProgressItem(string tableName)
         {
            // A null name is rejected because SetMessages matches rows by TableName.
            TableName = tableName ?? throw new ArgumentNullException(nameof(tableName));
            mStatus = "Waiting";
            mRowsProcessed = string.Empty;
         }
         #endregion

         #region Properties
         public string TableName { get; }

         public string Status { get => mStatus; set => SetAndNotify(ref mStatus, value); }
         public string RowsProcessed { get => mRowsProcessed; set => SetAndNotify(ref mRowsProcessed, value); }
         /// <summary>
         /// Whole percent from 0 to 100, written by SetMessages only when it rises.
         /// </summary>
         public int RowsProcessedPercent { get => mRowsProcessedPercent; set => SetAndNotify(ref mRowsProcessedPercent, value); }
         #endregion
      }
      #endregion
   }
}
