/*
 * Builds a tabbed Avalonia import wizard for a CSV, JSON or Excel file whose tab headers are
 * hidden, so pages change only through SelectPage. The parameterless constructor loads the XAML
 * and looks up tabs, radio buttons and grids by name, and the factory constructor wraps the
 * remaining inputs as view-control interfaces that a presenter reads and writes. The presenter
 * calls SelectPage, SetFilePreview, SetColumns, ChangeFileColumn and the log methods, and is told
 * of user choices through OnFileTypeChanged and OnColumnChanged. The shared flag mChangesLocked
 * silences both events while the form changes its own radio buttons or mapping rows, so that only
 * user edits are reported back.
 */
namespace Cassandra.AvaloniaUI {
    using System;
    using System.Collections.Generic;
    using System.Collections.ObjectModel;
    using System.ComponentModel;
    using System.Drawing;
    using System.Linq;
    using System.Reflection;
    using Avalonia.Controls;
    using Avalonia.Controls.Primitives;
    using Avalonia.Interactivity;
    using Avalonia.Markup.Xaml;
    using Avalonia.Threading;
    using ALRATO.MVP.Views;
    using ALRATO.MVP.Views.WindowManager;
    using ALRATO.MVP.Views.ViewControl;
    using ALRATO.Views.AvaloniaUI;
    using NoSQLManager.Cassandra.Views;

    /// <summary>
    /// Главная форма компонента
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    public class ImportFileForm : ChildFormBase, IImportFileView, IWindowView
    {
        /// <summary>
        /// Заблокировать изменения/события из контролов
        /// </summary>
        private bool mChangesLocked;

        /// <summary>
        /// Список соотношения колонок файла и таблицы
        /// </summary>
        private readonly ObservableCollection<FileTableColumn> mColumnMapList;

        /// <summary>
        /// Основные вкладки приложения
        /// </summary>
        private readonly TabControl mMainTabControl;
        /// <summary>
        /// The seven wizard pages; SelectPage chooses among them, and FileOptions picks one of the
        /// three option tabs by the checked file type.
        /// </summary>
        private readonly TabItem mSourceFileTab;
        private readonly TabItem mCsvOptionsTab;
        private readonly TabItem mJsonOptionsTab;
        private readonly TabItem mExcelOptionsTab;
        private readonly TabItem mDestTableTab;
        private readonly TabItem mImportOptionsTab;
        private readonly TabItem mLogTab;

        /// <summary>
        /// Выбор типа файла
        /// </summary>
        private readonly RadioButton mImportCsvFile;
        private readonly RadioButton mImportJsonFile;
        private readonly RadioButton mImportExcelFile;

        /// <summary>
        /// Выборб файла
        /// </summary>
        private readonly OpenFileControl mFileNameControl;

        /// <summary>
        /// Вывод журнала
        /// </summary>
        private readonly LogViewControl mLog;

        /// <summary>
        /// Таблицы предпросмотра
        /// </summary>
        private readonly DataGrid mCsvPreviewGrid;
        private readonly DataGrid mExcelPreviewGrid;

        /// <summary>
        /// Соответствие колнок
        /// </summary>
        private readonly DataGrid mColumnsMapGrid;
        /// <summary>
        /// Read-only grid that shows the file's sample values by column. SetColumns rebuilds it
        /// through FillPreview, while mColumnsMapGrid holds the editable mapping rows.
        /// </summary>
        private readonly DataGrid mPreviewMapGrid;


        public ImportFileForm()
        {
            // This must run first, because every FindControlEx call below searches the tree that
            // the XAML load creates.
            InitializeComponent();

            // Инициализация контролов
            mMainTabControl = this.FindControlEx<TabControl>("mainTabControl");
            mSourceFileTab = this.FindControlEx<TabItem>("sourceFileTab");
            mCsvOptionsTab = this.FindControlEx<TabItem>("csvOptionsTab");
            mJsonOptionsTab = this.FindControlEx<TabItem>("jsonOptionsTab");
            mExcelOptionsTab = this.FindControlEx<TabItem>("excelOptionsTab");
            mDestTableTab = this.FindControlEx<TabItem>("destinationTableTab");
            mImportOptionsTab = this.FindControlEx<TabItem>("importOptionsTab");
            mLogTab = this.FindControlEx<TabItem>("logTab");

            mImportCsvFile = this.FindControlEx<RadioButton>("importCsvFile");
            mImportJsonFile = this.FindControlEx<RadioButton>("importJsonFile");
            mImportExcelFile = this.FindControlEx<RadioButton>("importExcelFile");

            mFileNameControl = this.FindControlEx<OpenFileControl>("fileName");
            mLog = this.FindControlEx<LogViewControl>("logBox");

            mCsvPreviewGrid = this.FindControlEx<DataGrid>("csvPreview");
            mExcelPreviewGrid = this.FindControlEx<DataGrid>("excelPreview");
            mColumnsMapGrid = this.FindControlEx<DataGrid>("columnsMapGrid");
            mPreviewMapGrid = this.FindControlEx<DataGrid>("previewMapGrid");

            mColumnMapList = new ObservableCollection<FileTableColumn>();
            // The grid is bound once to this collection, so SetColumns can clear and refill it
            // without assigning ItemsSource again.
            mColumnsMapGrid.ItemsSource = mColumnMapList;

            // Главный вью контрола табов без заголовков
            mMainTabControl.Classes.Add("hiddenHeader");
        }

        /// <summary>
        /// Любой контрол, с привязкой через фабрики
        /// </summary>
        public ImportFileForm(IViewControlFactory viewControlFactory) : this()
        {
            // Кнопки
            ExecuteButton = viewControlFactory.Create(this.FindControlEx<Button>("executeButton"));
            AbortButton = viewControlFactory.Create(this.FindControlEx<Button>("stopButton"));
            NextButton = viewControlFactory.Create(this.FindControlEx<Button>("nextButton"));
            PrevButton = viewControlFactory.Create(this.FindControlEx<Button>("prevButton"));

            //// Контролы файла
            FileName = viewControlFactory.Create(mFileNameControl);

            //// Контроллы CSV
            CsvFieldDelimiter = viewControlFactory.Create(this.FindControlEx<ComboBox>("csvValuesDelimiter"));
            CsvEncoding = viewControlFactory.Create(this.FindControlEx<ComboBox>("csvFileEncoding"));
            CsvStringQuote = viewControlFactory.Create(this.FindControlEx<ComboBox>("csvQuoteChar"));
            CsvSkipRows = viewControlFactory.Create(this.FindControlEx<NumericBox>("csvSkipFirstLines"));
            CsvFirstRowHasNames = viewControlFactory.Create(this.FindControlEx<CheckBox>("csvFirstLineHasColumnNames"));
            CsvNullValue = viewControlFactory.Create(this.FindControlEx<TextBox>("csvNullValue"));

            //// Контроллы JSON
            JsonEncoding = viewControlFactory.Create(this.FindControlEx<ComboBox>("jsonFileEncoding"));

            //// Контроллы EXCEL
            ExcelSheetName = viewControlFactory.Create(this.FindControlEx<ComboBox>("excelSheetName"));
            ExcelSkipRows = viewControlFactory.Create(this.FindControlEx<NumericBox>("excelSkipFirstLines"));
            ExcelFirstRowHasNames = viewControlFactory.Create(this.FindControlEx<CheckBox>("excelFirstLineHasColumnNames"));
            ExcelNullValue = viewControlFactory.Create(this.FindControlEx<TextBox>("excelNullValue"));

            //// Контроллы таблицы назначения
            DestTableName = viewControlFactory.Create(this.FindControlEx<ComboBox>("destinationTableName"));

            //// Контроллы опций импорта
            InsertMode = viewControlFactory.Create(this.FindControlEx<ComboBox>("insertMode"));
            AbortImportOnError = viewControlFactory.Create(this.FindControlEx<CheckBox>("abortOnError"));


            // Runs after every control is wrapped, so the open-file filter matches the radio
            // button that starts out checked. No handler can be attached to OnFileTypeChanged
            // inside the constructor, so in practice this call only sets the filter.
            FileTypeChanged();
        }

        /// <summary>
        /// One row of the column-mapping grid. The file column name is fixed, while the data type,
        /// the chosen table column and its list of choices can change. The form subscribes to this
        /// row's PropertyChanged notifications, which the setters raise through SetAndNotify.
        /// </summary>
        [Obfuscation(Exclude = true, ApplyToMembers = true)]
        private class FileTableColumn : ActiveItem
        {
            private string mFileDataType;
            private string mTableColumn;
            private IEnumerable<string> mTableColumns;

            /// <summary>
            /// All four arguments are required, and a null for any of them throws
            /// ArgumentNullException.
            /// </summary>
            internal FileTableColumn(string fileColumn, string fileDataType, string tableColumn, IEnumerable<string> tableColumns)
            {
                FileColumn = fileColumn ?? throw new ArgumentNullException(nameof(fileColumn));
                mFileDataType = fileDataType ?? throw new ArgumentNullException(nameof(fileDataType));
                mTableColumn = tableColumn ?? throw new ArgumentNullException(nameof(tableColumn));
                TableColumns = tableColumns ?? throw new ArgumentNullException(nameof(tableColumns));
            }

            public string FileColumn { get; }

            public string FileDataType
            {
                get => mFileDataType;
                set => SetAndNotify(ref mFileDataType, value, nameof(FileDataType));
            }

            public string TableColumn
            {
                get => mTableColumn;
                set => SetAndNotify(ref mTableColumn, value, nameof(TableColumn));
            }

            public IEnumerable<string> TableColumns
            {
                get => mTableColumns;
                set => SetAndNotify(ref mTableColumns, value, nameof(TableColumns));
            }
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// Иконка вместо стандартной
        /// </summary>
        /// <returns>Наша иконка</returns>
        protected override Bitmap GetGlyph()
        {
            return CassandraImageLoader.GetImage("import_file.png");
        }

        // Контролы
        public IButtonViewControl NextButton { get; }
        public IButtonViewControl PrevButton { get; }
        public IButtonViewControl ExecuteButton { get; }
        public IButtonViewControl AbortButton { get; }

        /// <summary>
        /// Handles a user change of file type: it reads the checked radio button, resets the
        /// open-file filter and notifies the presenter. It returns at once while mChangesLocked is
        /// set, for example during the FileType setter, so that a choice made in code is not echoed
        /// back.
        /// </summary>
        private void FileTypeChanged()
        {
            if (mChangesLocked)
                return;

            // The buttons are tested in the order CSV, JSON, Excel, and the first checked one
            // wins. If none is checked, NotImplementedException is thrown. IsChecked is read
            // through .Value, so a button in the indeterminate (null) state throws
            // InvalidOperationException.
            var t = 
                mImportCsvFile.IsChecked.Value ? ImportFileViewFileType.Csv :
                mImportJsonFile.IsChecked.Value ? ImportFileViewFileType.Json :
                mImportExcelFile.IsChecked.Value ? ImportFileViewFileType.Excel :
                throw new NotImplementedException();

            SetFileFilter(t);

            OnFileTypeChanged?.Invoke();
        }

        /// <summary>
        /// Click handler that only forwards to FileTypeChanged, where the lock check and the
        /// notification happen.
        /// </summary>
        private void ImportType_Click(object sender, RoutedEventArgs e)
        {
            FileTypeChanged();
        }

        private void SetFileFilter(ImportFileViewFileType fileType)
        {
            // Each filter is a sequence of description|pattern pairs. The type's own extension
            // comes first and an all-files entry second. Any other enum value throws
            // NotImplementedException.
            mFileNameControl.Filter =
                fileType switch
                {
                    ImportFileViewFileType.Json => "JSON files (*.json)|*.json|All files (*.*)|*.*",
                    ImportFileViewFileType.Csv => "CSV files (*.csv)|*.csv|All files (*.*)|*.*",
                    ImportFileViewFileType.Excel => "Excel files (*.xlsx)|*.xlsx|All files (*.*)|*.*",
                    _ => throw new NotImplementedException()
                };
        }

        // IImportFileView, Интерфейс главной формы
        public ImportFileViewFileType FileType
        { 
            // Same test order as FileTypeChanged, but when no button is checked this getter throws
            // ArgumentOutOfRangeException instead.
            get => mImportCsvFile.IsChecked.Value ? ImportFileViewFileType.Csv :
                   mImportJsonFile.IsChecked.Value ? ImportFileViewFileType.Json :
                   mImportExcelFile.IsChecked.Value ? ImportFileViewFileType.Excel :
                   throw new ArgumentOutOfRangeException();
            
            set
            {
                // The lock makes any re-entry into FileTypeChanged return early, so setting the
                // type from code never raises OnFileTypeChanged. Exactly one of the three
                // assignments below sets true.
                mChangesLocked = true;

                mImportCsvFile.IsChecked = value == ImportFileViewFileType.Csv;
                mImportJsonFile.IsChecked = value == ImportFileViewFileType.Json;
                mImportExcelFile.IsChecked = value == ImportFileViewFileType.Excel;
                
                // The filter is set here directly, because the locked FileTypeChanged does not
                // update it.
                SetFileFilter(value);
                
                mChangesLocked = false;
            }
        
        }

        /// <summary>
        /// Wraps the same OpenFileControl whose Filter property SetFileFilter keeps in step with
        /// the file type.
        /// </summary>
        public ITextViewControl FileName 
        {
            get;
        }

        public IComboEditViewControl CsvFieldDelimiter 
        {
            get;
        }

        public IComboEditViewControl CsvEncoding 
        {
            get;
        }

        public IComboEditViewControl CsvStringQuote 
        {
            get;
        }

        public INumberViewControl CsvSkipRows 
        {
            get;
        }

        public ICheckViewControl CsvFirstRowHasNames
        {
            get;
        }

        public ITextViewControl CsvNullValue
        {
            get;
        }

        public IComboEditViewControl JsonEncoding
        {
            get;
        }


        public IComboEditViewControl ExcelSheetName
        {
            get;
        }
        
        public INumberViewControl ExcelSkipRows
        {
            get;
        }

        public ICheckViewControl ExcelFirstRowHasNames
        {
            get;
        }

        public ITextViewControl ExcelNullValue
        {
            get;
        }

        public IComboEditViewControl DestTableName
        {
            get;
        }

        public IButtonViewControl CreateNewTable
        {
            get;
        }

        public IComboEditViewControl InsertMode
        {
            get;
        }

        public ICheckViewControl AbortImportOnError
        {
            get;
        }
       



        /// <summary>
        /// The five page values map to the tabs below, and any other value throws
        /// NotImplementedException.
        /// </summary>
        public void SelectPage(ImportFileViewPage page)
        {
            // The FileOptions page goes to the options tab that fits the chosen file type; if neither
            // CSV nor JSON is checked the Excel tab is used.
            mMainTabControl.SelectedItem =
                page switch
                {
                    ImportFileViewPage.FileType => mSourceFileTab,
                    ImportFileViewPage.FileOptions =>
                        mImportCsvFile.IsChecked.Value ? mCsvOptionsTab :
                        mImportJsonFile.IsChecked.Value ? mJsonOptionsTab :
                        mExcelOptionsTab,
                    ImportFileViewPage.CollectionOptions => mDestTableTab,
                    ImportFileViewPage.ImportOptions => mImportOptionsTab,
                    ImportFileViewPage.Log => mLogTab,
                    _ => throw new NotImplementedException()
                };

        }

        public void ImportStared()
        {
            // Empties the log at the start of an import run. Unlike the print methods, it has no
            // dispatcher check and writes to the control directly.
            mLog.LogText = string.Empty;
        }


        public void PrintMessage(string message, bool important)
        {
            // When called off the UI thread, Post queues a call to this same method on the UI
            // thread and returns at once. The message is therefore appended later and
            // asynchronously, and on that second pass CheckAccess succeeds.
            if (!Dispatcher.UIThread.CheckAccess())
            {
                Dispatcher.UIThread.Post(() => PrintMessage(message, important));
                return;
            }

            // Each message gets a trailing newline so that entries stay one per line. Important
            // messages go through AppendImportant, and ScrollDown keeps the newest line in view.
            if (!important) mLog.AppendText(message + "\n");
            else mLog.AppendImportant(message + "\n");

            mLog.ScrollDown();
        }

        public void PrintError(string error)
        {
            // Uses the same thread handoff as PrintMessage. The text goes through AppendError
            // instead.
            if (!Dispatcher.UIThread.CheckAccess())
            {
                Dispatcher.UIThread.Post(() => PrintError(error));
                return;
            }

            mLog.AppendError(error + "\n");
            mLog.ScrollDown();
        }

        public void SetFilePreview(List<List<string>> preview)
        {
            // The target grid is chosen from the radio buttons. JSON has no preview grid, so its
            // preview data is ignored. For CSV and Excel, the first-row-has-names checkbox of that
            // type decides whether the first row becomes the header.
            switch (FileType)
            {
                case ImportFileViewFileType.Json:
                    break;
                case ImportFileViewFileType.Csv:
                    FillPreviewGrid(mCsvPreviewGrid, preview, CsvFirstRowHasNames.Value);
                    break;
                case ImportFileViewFileType.Excel:
                    FillPreviewGrid(mExcelPreviewGrid, preview, ExcelFirstRowHasNames.Value);
                    break;
            }
        }

        public event ImportFileViewFileTypeChangedDelegate OnFileTypeChanged;
        public event ImportFileViewColumnChangedEvent OnColumnChanged;

        /// <summary>
        /// The lock covers the whole rebuild of both grids, so changes to the new rows are not
        /// reported through OnColumnChanged. Every row receives the same tableColumns sequence as
        /// its list of choices, and the first row is selected whenever there is at least one.
        /// </summary>
        public void SetColumns(List<ImportFileViewField> columns, IEnumerable<string> tableColumns)
        {
            mChangesLocked = true;
            FillPreview(columns);
            mColumnMapList.Clear();

            foreach (var c in columns)
            {
                var m = new FileTableColumn(c.FileColumn, c.DataType, c.TableColumn, tableColumns);
                m.PropertyChanged += MapColumn_PropertyChanged;

                mColumnMapList.Add(m);
            }

            if(mColumnMapList.Count != 0)
                mColumnsMapGrid.SelectedItem = mColumnMapList[0];

            mChangesLocked = false;
        }

        /// <summary>
        /// Updates one mapping row from the presenter. It holds the lock so that this change is not
        /// reported back through OnColumnChanged.
        /// </summary>
        public void ChangeFileColumn(string fileColumnName, string dataType, string tableColumn, IEnumerable<string> tableColumns)
        {
            mChangesLocked = true;

            // Matching uses ordinal string equality and takes the first hit. fileColumnName must
            // match a row added by SetColumns, otherwise m is null.
            var m =
                mColumnMapList
                .Cast<FileTableColumn>()
                .Where(c => c.FileColumn == fileColumnName)
                .FirstOrDefault();

            m.FileDataType = dataType;
            // The choice list is replaced before TableColumn, so the selected value is set against
            // the new list.
            m.TableColumns = tableColumns;
            m.TableColumn = tableColumn;

            mChangesLocked = false;
        }

        /// <summary>
        /// Turns the column-wise preview values into row arrays for mPreviewMapGrid, and each grid
        /// column binds by index to its position in a row. For example, column A with values 1 and
        /// 2 and column B with values x and y give p = [["1","x"],["2","y"]], and A binds to [0]
        /// and B to [1].
        /// </summary>
        private void FillPreview(List<ImportFileViewField> columns)
        {
            mPreviewMapGrid.Columns.Clear();

            // Every column is assumed to have as many preview values as the first; one row array
            // is made per value. An empty column list gives no rows.
            var p = new string[columns.Count == 0 ? 0 : columns[0].PreviewValues.Count][];

            for (int c = 0; c < columns.Count; c++)
            {
                var f = columns[c];
                // The header shows the file column name, and MaxWidth caps each column at 500 so
                // that long values stay within it.
                var nC = new DataGridTextColumn
                {
                    Header = f.FileColumn,
                    Binding = new Avalonia.Data.Binding($"[{c}]", Avalonia.Data.BindingMode.OneWay),
                    MaxWidth = 500d
                };

                mPreviewMapGrid.Columns.Add(nC);

                for (int r = 0; r < f.PreviewValues.Count; r++)
                {
                    // Row arrays are created only while c is 0, so column 0 allocates every row
                    // and later columns fill in their slot.
                    if (c == 0) p[r] = new string[columns.Count];
                    p[r][c] = f.PreviewValues[r];
                }
            }
            
            mPreviewMapGrid.ItemsSource = p;
        }

        /// <summary>
        /// Fills a grid from row-wise preview data and takes the column count from the first row.
        /// For example, [[id,name],[1,a]] with showColumns set gives the headers id and name and
        /// one row [1,a]. Without showColumns it gives no header and two rows.
        /// </summary>
        private static void FillPreviewGrid(DataGrid grid, List<List<string>> preview, bool showColumns)
        {
            grid.Columns.Clear();
            // ItemsSource is cleared before the empty check, so an empty preview leaves the grid
            // with no columns and no rows.
            grid.ItemsSource = null;

            if (preview.Count == 0) return;

            for (int c = 0; c < preview[0].Count; c++)
            {
                var nC = new DataGridTextColumn();

                // Without showColumns the header text is left unset, and the header row is hidden
                // below as well.
                if(showColumns) 
                    nC.Header = preview[0][c];

                nC.Binding = new Avalonia.Data.Binding($"[{c}]", Avalonia.Data.BindingMode.OneWay);
                nC.MaxWidth = 500d;
                grid.Columns.Add(nC);
            }

            grid.HeadersVisibility = showColumns ? DataGridHeadersVisibility.Column : DataGridHeadersVisibility.None;

            // The outer list is copied, so removing the header row does not change the caller's
            // preview list. The inner row lists are still shared.
            var r = new List<List<string>>(preview);
            if(showColumns) r.RemoveAt(0);
            grid.ItemsSource = r;
        }

        /// <summary>
        /// Reports a user's change of table column for a mapping row, with null sent as an empty
        /// string. Changes to FileDataType or TableColumns are not reported, and nothing is
        /// reported while mChangesLocked is set.
        /// </summary>
        private void MapColumn_PropertyChanged(object sender, PropertyChangedEventArgs e)
        {
            if (mChangesLocked) return;

            if (e.PropertyName == nameof(FileTableColumn.TableColumn))
            {
                var mod = (FileTableColumn)sender;
                OnColumnChanged?.Invoke(mod.FileColumn, mod.TableColumn ?? string.Empty);
            }
        }
    }
}
