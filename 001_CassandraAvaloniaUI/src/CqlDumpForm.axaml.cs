/*
 * Avalonia view for a CQL dump dialog. It loads its XAML, looks up named controls, and exposes its
 * buttons, file-name editor and check boxes as view-control wrappers made by an injected factory,
 * so a presenter can read options and drive a run without touching Avalonia types. The tab control
 * switches between a settings tab and a log tab through SetActivePage. Log messages may come from
 * any thread and are marshalled to the UI thread before they reach the log box.
 */
using System;
using System.Drawing;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Threading;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.Views.AvaloniaUI;
using NoSQLManager.Cassandra.Views;


namespace Cassandra.AvaloniaUI
{
    public class CqlDumpForm : ChildFormBase, ICQLDumpView
    {
        public CqlDumpForm()
        {
            this.InitializeComponent();

            // These lookups only work after InitializeComponent has loaded the XAML, and each name
            // must match the markup.
            mMainTabControl = this.FindControlEx<TabControl>("mainTabControl");
            mSettingsTab = this.FindControlEx<TabItem>("settingsTab");
            mLogTab = this.FindControlEx<TabItem>("logTab");
            mLog = this.FindControlEx<LogViewControl>("logBox");
            // Adds the hiddenHeader style class to the tab control, so any style in the markup
            // that targets that class applies to it.
            mMainTabControl.Classes.Add("hiddenHeader");

        }




        private readonly TabControl mMainTabControl;
        private readonly TabItem mSettingsTab;
        private readonly TabItem mLogTab;
        private readonly LogViewControl mLog;

        /// <summary>
        /// Chaining to the parameterless constructor loads the XAML and fills the fields before any
        /// wrapper is created. The view then opens on the objects page.
        /// </summary>
        public CqlDumpForm(IViewControlFactory viewControlFactory)
            :this()
        {

            ExecuteControl = viewControlFactory.Create(this.FindControlEx<Button>("executeButton"));
            Execute2Control = viewControlFactory.Create(this.FindControlEx<Button>("startDumpButton"));
            AbortControl = viewControlFactory.Create(this.FindControlEx<Button>("stopButton"));
            PrevControl = viewControlFactory.Create(this.FindControlEx<Button>("prevButton"));

            // Wraps the Editor inside the SaveFileControl rather than the control itself, so
            // file-name text is read and written through that editor.
            FileNameControl = viewControlFactory.Create(this.FindControlEx<SaveFileControl>("fileNameBox").Editor);
            OverwriteExisted = viewControlFactory.Create(this.FindControlEx<CheckBox>("overwriteFileBox"));

            AddCreateKeyspace = viewControlFactory.Create(this.FindControlEx<CheckBox>("writeCreateKeyspaceBox"));
            AddDropKeyspace = viewControlFactory.Create(this.FindControlEx<CheckBox>("writeDropKeyspaceBox"));

            DumpTablesMetadata = viewControlFactory.Create(this.FindControlEx<CheckBox>("dumpTablesBox"));
            DumpTablesData = viewControlFactory.Create(this.FindControlEx<CheckBox>("dumpTablesDataBox"));
            DumpUDTs = viewControlFactory.Create(this.FindControlEx<CheckBox>("dumpUdtBox"));
            DumpUDFs = viewControlFactory.Create(this.FindControlEx<CheckBox>("dumpUdfBox"));
            DumpAggregates = viewControlFactory.Create(this.FindControlEx<CheckBox>("dumpAggregateBox"));
            DumpViews = viewControlFactory.Create(this.FindControlEx<CheckBox>("dumpViewsBox"));

            SetActivePage(CQLDumpViewPage.ObjectsPage);
        }






        /// <summary>
        /// Clears the log left by a previous run. FinishExecuting, below, does nothing.
        /// </summary>
        public void StartExecuting()
        {
            mLog.LogText = string.Empty;
        }

        public void AddLogMessage(string message, bool isError)
        {
            // On a worker thread, Post queues a fresh call to this same method on the UI thread,
            // where it takes this branch. Post returns without waiting.
            if (Dispatcher.UIThread.CheckAccess())
            {
                if (isError)
                    mLog.AppendError(message);
                else
                    mLog.AppendText(message);

                mLog.ScrollDown();
            }
            else
            {
                Dispatcher.UIThread.Post(() => AddLogMessage(message, isError));
            }
        }

        public void FinishExecuting()
        {
        }

        public void SetActivePage(CQLDumpViewPage page)
        {
            switch (page)
            {
                case CQLDumpViewPage.ObjectsPage: mMainTabControl.SelectedItem = mSettingsTab; break;
                case CQLDumpViewPage.LogPage: mMainTabControl.SelectedItem = mLogTab; break;
                // Any page value other than these two throws.
                default: throw new ArgumentOutOfRangeException();
            }
        }


        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        protected override Bitmap GetGlyph()
        {
            return CassandraImageLoader.GetImage("cqldump.png");
        }




        /// <summary>
        /// These get-only properties are set only in the factory constructor, so they stay null
        /// when the parameterless constructor is used on its own.
        /// </summary>
        public IButtonViewControl ExecuteControl { get; }
        public IButtonViewControl Execute2Control { get; }

        public IButtonViewControl AbortControl { get; }

        public IButtonViewControl PrevControl { get; }
        public ITextViewControl FileNameControl { get; }
        public ICheckViewControl OverwriteExisted { get; }

        public ICheckViewControl AddCreateKeyspace { get; }

        public ICheckViewControl AddDropKeyspace { get; }

        public ICheckViewControl DumpTablesMetadata { get; }
        public ICheckViewControl DumpTablesData { get; }

        public ICheckViewControl DumpUDTs { get; }

        public ICheckViewControl DumpUDFs { get; }

        public ICheckViewControl DumpAggregates { get; }

        public ICheckViewControl DumpViews { get; }








    }
}
