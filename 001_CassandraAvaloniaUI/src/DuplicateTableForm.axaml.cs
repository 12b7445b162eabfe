/*
 * Implements the CQL dump view as an Avalonia child form. It wraps its named buttons, file box and
 * check boxes as view controls made by a factory. It switches between a settings tab and a log
 * tab, and appends log messages, moving calls from other threads onto the UI thread. The factory
 * constructor chains to the parameterless one, which loads the XAML and finds the named controls,
 * so those lookups succeed before any wrapping. It ends on the objects page.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.Views.AvaloniaUI;
using NoSQLManager.Cassandra.Views;
using System;
using System.Drawing;


namespace Cassandra.AvaloniaUI
{
	public class DuplicateTableForm : ChildFormBase, ICQLDumpView
	{
		private readonly TabControl mMainTabControl;
		private readonly TabItem mSettingsTab;
		private readonly TabItem mLogTab;
		private readonly LogViewControl mLog;
		public DuplicateTableForm()
		{
			InitializeComponent();
			mMainTabControl = this.FindControlEx<TabControl>("mainTabControl");
			mSettingsTab = this.FindControlEx<TabItem>("settingsTab");
			mLogTab = this.FindControlEx<TabItem>("logTab");
			mLog = this.FindControlEx<LogViewControl>("logBox");
			// Adds the hiddenHeader style class to the tab control; pages are then chosen through
			// SetActivePage.
			mMainTabControl.Classes.Add("hiddenHeader");
		}

		public DuplicateTableForm(IViewControlFactory viewControlFactory) : this()
		{
			ExecuteControl = viewControlFactory.Create(this.FindControlEx<Button>("executeButton"));
			Execute2Control = viewControlFactory.Create(this.FindControlEx<Button>("startDumpButton"));
			AbortControl = viewControlFactory.Create(this.FindControlEx<Button>("stopButton"));
			PrevControl = viewControlFactory.Create(this.FindControlEx<Button>("prevButton"));
			// The file box's inner Editor is wrapped with a null TextBlock, so this text control
			// has no label.
			FileNameControl = viewControlFactory.Create(this.FindControlEx<SaveFileControl>("fileNameBox").Editor, (TextBlock)null);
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

		public void StartExecuting()
		{
			// Clears the previous run's log text so each run starts with an empty log.
			mLog.LogText = string.Empty;
		}

		public void AddLogMessage(string message, bool isError)
		{
			// CheckAccess is false on a worker thread. Post then queues this same call, which
			// re-enters on the UI thread and takes this branch. Post returns at once, and messages
			// posted at equal priority keep their order.
			if (Avalonia.Threading.Dispatcher.UIThread.CheckAccess())
			{
				if (!isError)
					mLog.AppendText(message);
				else
					mLog.AppendError(message);
				// Scrolls so the newest message stays visible.
				mLog.ScrollDown();
			}
			else
			{
				Avalonia.Threading.Dispatcher.UIThread.Post(() => AddLogMessage(message, isError), Avalonia.Threading.DispatcherPriority.Normal);
			}
		}

		public void FinishExecuting()
		{
		}

		public void SetActivePage(CQLDumpViewPage page)
		{
			// Any value other than the two pages, such as an integer cast to the enum, throws
			// instead of leaving the selection unchanged.
			var tabItem = page switch
			{
				CQLDumpViewPage.ObjectsPage => mSettingsTab,
				CQLDumpViewPage.LogPage => mLogTab,
				_ => throw new ArgumentOutOfRangeException()
			};
			mMainTabControl.SelectedItem = tabItem;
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
		/// These get-only properties are set only in the factory constructor; with the
		/// parameterless constructor they stay null.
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
