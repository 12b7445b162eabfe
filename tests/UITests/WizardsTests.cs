/*
 * Headless tests for the import, export, copy and dump wizards. Each test resolves a view from the
 * program's container, or opens its form through a menu entry, and then drives it through its view
 * interface. Tests that call the view from Task.Run follow with Dispatcher.UIThread.RunJobs, so
 * that work queued for the UI thread runs before the asserts. Grid rows are read by reflection
 * through Prop, and Page reports which tab a form currently shows.
 */
using System.Collections.Generic;
using System.Linq;
using System.Threading.Tasks;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.VisualTree;
using Avalonia.Threading;
using ALRATO.Views.AvaloniaUI;
using Cassandra.AvaloniaUI;
using NoSQLManager.Cassandra.Views;
using Xunit;

namespace UITests
{
    public class WizardsTests
    {
        /// <summary>
        /// Reads a public property by name through reflection, so the row's type need not be
        /// referenced. A missing property makes GetProperty return null, and the GetValue call then
        /// throws.
        /// </summary>
        private static object Prop(object row, string name) => row.GetType().GetProperty(name).GetValue(row);

        /// <summary>
        /// Casts the selected item of the form's mainTabControl, so it fails if the form has no
        /// such control or the selection is not a TabItem.
        /// </summary>
        private static TabItem Page(Control form) => (TabItem)form.FindControl<TabControl>("mainTabControl").SelectedItem;

        /// <summary>
        /// Sets the checked state first and then raises a click, so any click handler already sees
        /// the new state.
        /// </summary>
        private static void ClickRadio(Control form, string name)
        {
            var radio = form.FindControl<RadioButton>(name);
            radio.IsChecked = true;
            radio.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));
        }

        /// <summary>
        /// Each caption is searched among the submenu items of the main menu. Clicking it must put
        /// a form of the given type in the selected tab.
        /// </summary>
        [AvaloniaTheory]
        [InlineData("Import File", typeof(ImportFileForm))]
        [InlineData("Export Files", typeof(ExportFilesForm))]
        [InlineData("Copy Database", typeof(CopyDatabaseForm))]
        [InlineData("CQL Dump", typeof(CqlDumpForm))]
        [InlineData("Duplicate Table", typeof(DuplicateTableForm))]
        public void ToolsMenuEntry_OpensWizardAsTab(string caption, System.Type formType)
        {
            var (_, mainForm) = TestApp.Start();
            StartTests.Click(StartTests.FindMenuItem(mainForm, caption));
            var tab = (TabItem)mainForm.FindControl<TabControl>("mainTabControl").SelectedItem;
            Assert.IsType(formType, tab.Content);
        }

        /// <summary>
        /// A user click on a radio button raises OnFileTypeChanged, but setting FileType from code
        /// does not. Either way the filter and the FileOptions page follow the chosen type.
        /// </summary>
        [AvaloniaFact]
        public void Import_FileTypeClickSwitchesFilterAndRaisesEvent_SetterDoesNotRaise()
        {
            var (container, _) = TestApp.Start();
            var view = container.Resolve<IImportFileView>();
            var form = (ImportFileForm)view;
            var file = form.FindControl<OpenFileControl>("fileName");
            Assert.StartsWith("CSV", file.Filter);
            int raised = 0;
            view.OnFileTypeChanged += () => raised++;
            ClickRadio(form, "importJsonFile");
            Assert.Equal(1, raised);
            Assert.StartsWith("JSON", file.Filter);
            Assert.Equal(ImportFileViewFileType.Json, view.FileType);
            view.SelectPage(ImportFileViewPage.FileOptions);
            Assert.Equal("jsonOptionsTab", Page(form).Name);
            // Changing the type from code leaves raised at 1.
            view.FileType = ImportFileViewFileType.Excel;
            Assert.Equal(1, raised);
            Assert.StartsWith("Excel", file.Filter);
            view.SelectPage(ImportFileViewPage.FileOptions);
            Assert.Equal("excelOptionsTab", Page(form).Name);
        }

        /// <summary>
        /// The preview has three rows. With names on, the first row becomes the headers, leaving 2
        /// data rows. With names off, all 3 rows are data, the headers are null and hidden.
        /// </summary>
        [AvaloniaFact]
        public void Import_CsvPreviewTakesHeaderRowOnlyWhenFirstRowHasNames()
        {
            var (container, _) = TestApp.Start();
            var view = container.Resolve<IImportFileView>();
            var grid = ((Control)view).FindControl<DataGrid>("csvPreview");
            var preview = new List<List<string>> { new() { "id", "name" }, new() { "1", "a" }, new() { "2", "b" } };
            view.CsvFirstRowHasNames.Value = true;
            view.SetFilePreview(preview);
            Assert.Equal(new object[] { "id", "name" }, grid.Columns.Select(c => c.Header));
            Assert.Equal(2, grid.ItemsSource.Cast<object>().Count());
            // The list passed in still has three rows, so taking the header row does not remove it
            // from the caller's list.
            Assert.Equal(3, preview.Count);
            view.CsvFirstRowHasNames.Value = false;
            view.SetFilePreview(preview);
            Assert.All(grid.Columns, c => Assert.Null(c.Header));
            Assert.Equal(3, grid.ItemsSource.Cast<object>().Count());
            Assert.Equal(DataGridHeadersVisibility.None, grid.HeadersVisibility);
        }

        /// <summary>
        /// The form is opened through the menu so that it sits in a tab and its grids create cells
        /// that can be searched.
        /// </summary>
        [AvaloniaFact]
        public void Import_UserChangeOfTableColumnRaisesOnColumnChanged_CodeChangesDoNot()
        {
            var (_, mainForm) = TestApp.Start();
            StartTests.Click(StartTests.FindMenuItem(mainForm, "Import File"));
            var form = (ImportFileForm)((TabItem)mainForm.FindControl<TabControl>("mainTabControl").SelectedItem).Content;
            IImportFileView view = form;
            var changes = new List<string>();
            view.OnColumnChanged += (file, table) => changes.Add(file + "=" + table);
            view.SelectPage(ImportFileViewPage.CollectionOptions);
            view.SetColumns(new List<ImportFileViewField>
            {
                new("a", "int", "x", new List<string> { "1", "2" }),
                new("b", "text", "y", new List<string> { "p", "q" }),
            }, new[] { "x", "y", "z" });
            // Lets the grids lay out their rows before the ComboBox cells are looked up.
            Dispatcher.UIThread.RunJobs();
            var preview = form.FindControl<DataGrid>("previewMapGrid");
            Assert.Equal(2, preview.Columns.Count);
            // The preview row i holds the i-th sample of each field, so the last row is the second
            // samples, "2" and "q".
            Assert.Equal(new[] { "2", "q" }, (string[])preview.ItemsSource.Cast<object>().Last());
            var combos = form.FindControl<DataGrid>("columnsMapGrid").GetVisualDescendants().OfType<ComboBox>().ToList();
            Assert.Equal(new object[] { "x", "y" }, combos.Select(c => c.SelectedItem));
            Assert.Empty(changes);
            // A user change reports the field name and the new table column, here "b=z".
            combos[1].SelectedItem = "z";
            Assert.Equal(new[] { "b=z" }, changes);
            // A change made from code moves combo 0 to "y" but adds no entry to changes.
            view.ChangeFileColumn("a", "bigint", "y", new[] { "y" });
            Dispatcher.UIThread.RunJobs();
            Assert.Equal("y", combos[0].SelectedItem);
            Assert.Single(changes);
            view.SetColumns(new List<ImportFileViewField>(), new string[0]);
            Assert.Empty(preview.Columns);
            Assert.Empty(form.FindControl<DataGrid>("columnsMapGrid").ItemsSource.Cast<object>());
        }

        /// <summary>
        /// For the XML format, ExportOptions3 maps to the XML options tab. Hiding OutputFile
        /// switches the wording to a folder and several files.
        /// </summary>
        [AvaloniaFact]
        public void Export_FormatPicksOptionsPageAndFilter_OutputFileVisibilityPicksWording()
        {
            var (container, _) = TestApp.Start();
            var view = container.Resolve<IExportFileView>();
            var form = (ExportFilesForm)view;
            var file = form.FindControl<SaveFileControl>("exportFileName");
            Assert.StartsWith("CSV", file.Filter);
            ClickRadio(form, "exportXmlFile");
            Assert.StartsWith("XML", file.Filter);
            view.SelectPage(ExportFileViewPage.ExportOptions3);
            Assert.Equal("xmlOptionsTab", Page(form).Name);
            view.OutputFile.Visible = false;
            Assert.Equal("Output folder", form.FindControl<TextBlock>("exportFileLabel").Text);
            Assert.Equal("Overwrite existed files", form.FindControl<CheckBox>("overwriteExistedFiles").Content);
        }

        /// <summary>
        /// Rows follow the order of the names. Only t2 gets a state, so t1 stays "Waiting" and the
        /// running row t2 becomes selected. 250 of 1000 gives 25.
        /// </summary>
        [AvaloniaFact]
        public void Export_ProgressRowsAdvanceWithoutGoingBack_RunningRowSelected()
        {
            var (container, _) = TestApp.Start();
            var view = container.Resolve<IExportFileView>();
            var grid = ((Control)view).FindControl<DataGrid>("progressGrid");
            view.StartImport(new[] { "t1", "t2" });
            view.SetMessages(new[]
            {
                ExportFileViewMessage.CreateState("t2", "Exporting"),
                ExportFileViewMessage.CreateProgress("t2", 250, 1000),
            });
            var rows = grid.ItemsSource.Cast<object>().ToList();
            Assert.Equal("Waiting", Prop(rows[0], "Status"));
            Assert.Same(rows[1], grid.SelectedItem);
            Assert.Equal(25, Prop(rows[1], "RowsProcessedPercent"));
            // A lower count of 100 updates the text but leaves the percent at 25. A total of 0
            // shows just the count, "7".
            view.SetMessages(new[] { ExportFileViewMessage.CreateProgress("t2", 100, 1000), ExportFileViewMessage.CreateProgress("t1", 7, 0) });
            Assert.Equal(25, Prop(rows[1], "RowsProcessedPercent"));
            Assert.Equal("100 of 1000", Prop(rows[1], "RowsProcessed"));
            Assert.Equal("7", Prop(rows[0], "RowsProcessed"));
        }

        /// <summary>
        /// Messages arrive from a worker thread. Copying 3 of 7 keyspaces gives 42, because 300/7
        /// is cut down to a whole number. The error message goes to the log.
        /// </summary>
        [AvaloniaFact]
        public async Task Copy_ProgressRowsAndLogFromWorkerThread()
        {
            var (container, _) = TestApp.Start();
            var view = container.Resolve<ICopyDatabaseView>();
            var form = (CopyDatabaseForm)view;
            view.SelectPage(CopyDatabaseViewPage.Destination2);
            Assert.Equal("optionsTab", Page(form).Name);
            var grid = form.FindControl<DataGrid>("progressGrid");
            view.StartCopy(new[] { "ks1", "ks2" });
            await Task.Run(() => view.SetMessages(new[]
            {
                CopyDatabaseViewMessage.CreateState("ks1", "Copying"),
                CopyDatabaseViewMessage.CreateProgress("ks1", 3, 7, "10 rows/s"),
                CopyDatabaseViewMessage.CreateError("failed"),
            }));
            Dispatcher.UIThread.RunJobs();
            var row = grid.ItemsSource.Cast<object>().First();
            Assert.Same(row, grid.SelectedItem);
            Assert.Equal(42, Prop(row, "TablesProcessedPercent"));
            Assert.Equal("3 of 7", Prop(row, "TablesProcessed"));
            Assert.Equal("10 rows/s", Prop(row, "TableCopySpeed"));
            Assert.Contains("failed", form.FindControl<LogViewControl>("logBox").LogText);
        }

        /// <summary>
        /// The form is resolved both unnamed and under the name "Duplicate Table", and opens on the
        /// settings tab. The text written before StartExecuting must be gone by the end, while the
        /// messages added from the worker thread and from the UI thread, with either flag value,
        /// both appear.
        /// </summary>
        [AvaloniaTheory]
        [InlineData(null)]
        [InlineData("Duplicate Table")]
        public async Task Dump_OpensOnOptionsThenLogPageShowsRunMessages(string name)
        {
            var (container, _) = TestApp.Start();
            var view = name == null ? container.Resolve<ICQLDumpView>() : container.Resolve<ICQLDumpView>(name);
            var form = (Control)view;
            Assert.Equal("settingsTab", Page(form).Name);
            var log = form.FindControl<LogViewControl>("logBox");
            log.LogText = "old";
            view.StartExecuting();
            view.SetActivePage(CQLDumpViewPage.LogPage);
            Assert.Equal("logTab", Page(form).Name);
            await Task.Run(() => view.AddLogMessage("done\n", false));
            view.AddLogMessage("bad\n", true);
            Dispatcher.UIThread.RunJobs();
            Assert.DoesNotContain("old", log.LogText);
            Assert.Contains("done\n", log.LogText);
            Assert.Contains("bad\n", log.LogText);
        }
    }
}
