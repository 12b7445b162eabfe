/*
 * Implements the Avalonia window of a multi-page wizard that copies Cassandra keyspaces to another
 * server. The user picks keyspaces in a dual list, sets destination options on a second page, and
 * follows progress on a third. SetKeyspaces refills the list without raising selection events,
 * StartCopy creates one progress row per keyspace, and SetMessages then routes copy messages into
 * those rows or into the log. StartCopy must run before SetMessages, because SetMessages finds
 * each row by keyspace name.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Linq;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Threading;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;
using ALRATO.Views.AvaloniaUI;
using NoSQLManager.Cassandra.Views;

namespace Cassandra.AvaloniaUI
{
	public class CopyDatabaseForm : ChildFormBase, ICopyDatabaseView, IWindowView
	{
		/// <summary>
		/// Bindable grid row for one keyspace's copy state. Each setter calls SetAndNotify, so the
		/// progress grid refreshes when a field changes.
		/// </summary>
		[Obfuscation(Exclude = true, ApplyToMembers = true)]
		internal class ProgressItem : ActiveItem
		{
			private string mStatus;
			private string mTablesProcessed;
			private string mTableCopySpeed;
			private int mTablesProcessedPercent;

			public string KeyspaceName { get; }

			public string Status
			{
				get { return mStatus; }
				set { SetAndNotify(ref mStatus, value); }
			}
			
			public string TablesProcessed
			{
				get { return mTablesProcessed; }
				set { SetAndNotify(ref mTablesProcessed, value); }
			}

			public int TablesProcessedPercent
			{
				get { return mTablesProcessedPercent; }
				set { SetAndNotify(ref mTablesProcessedPercent, value); }
			}
			
			public string TableCopySpeed
			{
				get { return mTableCopySpeed; }
				set { SetAndNotify(ref mTableCopySpeed, value); }
			}

			/// <summary>
			/// A row starts with the status "Waiting" and blank counters until the first state or
			/// progress message arrives for its keyspace.
			/// </summary>
			public ProgressItem(string keyspaceName)
			{
				KeyspaceName = keyspaceName ?? throw new ArgumentNullException(nameof(keyspaceName));
				mStatus = "Waiting";
				mTablesProcessed = string.Empty;
				mTableCopySpeed = string.Empty;
			}
		}

		/// <summary>
		/// Counts nested SetKeyspaces calls. While it is above zero, dual-list selection events are
		/// not forwarded, so filling the list from code is not reported back as user choices.
		/// </summary>
		private int mLockKeyspacesChanged;
		private readonly ObservableCollection<ProgressItem> mProgressItems;
		private readonly TabControl mMainTabControl;
		private readonly TabItem mKeyspacesTab;
		private readonly TabItem mOptionsTab;
		private readonly TabItem mLogTab;
		private readonly DualList mKeyspacesDualList;
		private readonly DataGrid mProgressGrid;
		private readonly LogViewControl mLog;

		public CopyDatabaseForm()
		{
			InitializeComponent();

			mMainTabControl = this.FindControlEx<TabControl>("mainTabControl");
			mKeyspacesTab = this.FindControlEx<TabItem>("keyspacesTab");
			mOptionsTab = this.FindControlEx<TabItem>("optionsTab");
			mLogTab = this.FindControlEx<TabItem>("logTab");
			
			mKeyspacesDualList = this.FindControlEx<DualList>("keyspacesDualList");
			mKeyspacesDualList.OnItemSelected += caption => 
			{
				if(mLockKeyspacesChanged == 0) 
					OnKeyspaceSelected?.Invoke(caption);
			};
			mKeyspacesDualList.OnItemUnselected += caption => 
			{
				if(mLockKeyspacesChanged == 0)
					OnKeyspaceUnselected?.Invoke(caption);
			};

			mProgressItems = new ObservableCollection<ProgressItem>();
			mProgressGrid = this.FindControlEx<DataGrid>("progressGrid");
			mProgressGrid.ItemsSource = mProgressItems;

			mLog = this.FindControlEx<LogViewControl>("logBox");

			// Adds the hiddenHeader style class to the tab control. Pages are switched in code
			// through SelectPage.
			mMainTabControl.Classes.Add("hiddenHeader");
		}

		/// <summary>
		/// Calls the parameterless constructor first so the XAML is loaded and the named controls
		/// can be found, then wraps them. Built through the parameterless constructor alone, the
		/// button and option properties stay null.
		/// </summary>
		public CopyDatabaseForm(IViewControlFactory viewControlFactory) : this()
		{
			ExecuteButton = viewControlFactory.Create(this.FindControlEx<Button>("executeButton"));
			AbortButton = viewControlFactory.Create(this.FindControlEx<Button>("stopButton"));
			NextButton = viewControlFactory.Create(this.FindControlEx<Button>("nextButton"));
			PrevButton = viewControlFactory.Create(this.FindControlEx<Button>("prevButton"));

			DestinationServer = viewControlFactory.Create(this.FindControlEx<ComboBox>("destinationServer"));
			DropExistedKeyspaces = viewControlFactory.Create(this.FindControlEx<CheckBox>("dropExistedKeyspaces"));
			ThreadCount = viewControlFactory.Create(this.FindControlEx<ComboBox>("threadCount"));
		}

		private void InitializeComponent()
		{
			Avalonia.Markup.Xaml.AvaloniaXamlLoader.Load(this);
		}

		protected override System.Drawing.Bitmap GetGlyph()
		{
			return CassandraImageLoader.GetImage("copy_database.png");
		}
		
		/// <summary>
		/// Maps each wizard page to its tab. A page value outside the three known ones throws.
		/// </summary>
		public void SelectPage(CopyDatabaseViewPage page)
		{
			mMainTabControl.SelectedItem = page switch
			{
				CopyDatabaseViewPage.Keyspaces1 => mKeyspacesTab,
				CopyDatabaseViewPage.Destination2 => mOptionsTab,
				CopyDatabaseViewPage.Log3 => mLogTab,
				_ => throw new ArgumentOutOfRangeException(nameof(page))
			};
		}

		public void SetKeyspaces(IEnumerable<string> availableKeyspaces, IEnumerable<string> selectedKeyspaces)
		{
			mLockKeyspacesChanged++;

			// Copies the selection into a list first, so the Contains check for each available
			// keyspace does not enumerate the caller's sequence again.
			var normSelectedKeyspaces = new List<string>(selectedKeyspaces);
            
			mKeyspacesDualList.Clear();

			// Only keyspaces in availableKeyspaces are placed. A selected name missing from that
			// sequence is dropped.
			foreach(var item in availableKeyspaces)
			{
				if(normSelectedKeyspaces.Contains(item))
					mKeyspacesDualList.AddItemToRight(item);
				else
					mKeyspacesDualList.AddItemToLeft(item);
			}
			mLockKeyspacesChanged--;
		}

		/// <summary>
		/// Clears old rows and log text, then adds one "Waiting" row per keyspace, in the order
		/// given.
		/// </summary>
		public void StartCopy(IEnumerable<string> keyspaces)
		{
			mProgressItems.Clear();
			mLog.LogText = string.Empty;

			foreach(var item in keyspaces)
				mProgressItems.Add(new ProgressItem(item));
		}

		public void SetMessages(IEnumerable<CopyDatabaseViewMessage> messages)
		{
			// Called off the UI thread, this posts a replay of the same sequence to the UI thread
			// and returns at once, before any message is applied.
			if (!Dispatcher.UIThread.CheckAccess())
			{
				Dispatcher.UIThread.Post(() => SetMessages(messages), DispatcherPriority.Normal);
				return;
			}

			ProgressItem selectedKeyspace = null;

			foreach(var msg in messages)
			{
				if(msg.IsError)
				{
					mLog.AppendError(msg.Message + Environment.NewLine);
					mLog.ScrollDown();
					continue;
				}
				
				// State and progress messages update the matching row and are not written to the
				// log.
				if(msg.IsState || msg.IsProgress)
				{
					var keyspace = mProgressItems.FirstOrDefault(item => item.KeyspaceName == msg.KeyspaceName);

					if(msg.IsState)
					{
						keyspace.Status = msg.State;
						// If several keyspaces report "Copying" in one batch, the last one becomes
						// the row selected after the loop.
						if(msg.State == "Copying")
							selectedKeyspace = keyspace;
					}

					if(msg.IsProgress)
					{
						// Skipped when TablesCount is zero, which avoids dividing by zero. The
						// copy-speed text is still updated.
						if(msg.TablesCount != 0)
						{
							// Example: 3 of 8 tables gives 37.5, stored as 37. A later message
							// with a lower percentage does not move the value back.
							var processedTablesPercent = msg.ProcessedTables * 100.0 / msg.TablesCount;
							if(processedTablesPercent > keyspace.TablesProcessedPercent)
								keyspace.TablesProcessedPercent = (int) processedTablesPercent;
							keyspace.TablesProcessed = $"{msg.ProcessedTables} of {msg.TablesCount}";
						}
						keyspace.TableCopySpeed = msg.CopyDataStatus;
					}
					continue;
				}

				// All other messages go to the log as important or plain text, and the view
				// scrolls to the newest line.
				if(msg.IsImportant)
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

			if(selectedKeyspace != null)
			{
				mProgressGrid.SelectedItem = selectedKeyspace;
			}
		}

		public IButtonViewControl NextButton { get; }

		public IButtonViewControl PrevButton { get; }

		public IButtonViewControl ExecuteButton { get; }
		
		public IButtonViewControl AbortButton { get; }

		public IComboEditViewControl DestinationServer { get; }

		public ICheckViewControl DropExistedKeyspaces { get; }
		
		public IComboEditViewControl ThreadCount { get; }
		
		public event CopyDatabaseViewKeyspaceSelectedEvent OnKeyspaceSelected;

		public event CopyDatabaseViewKeyspaceUnselectedEvent OnKeyspaceUnselected;
	}
}
