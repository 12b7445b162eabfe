using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.Windows.Input;
using Avalonia.Controls;
using Avalonia.Interactivity;
using ALRATO.DI;
using Avalonia;
using Avalonia.Controls.Primitives;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views.DBExplorerTree;
using ALRATO.MVP.Views.MainForm;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;
using ALRATO.MVPCommon.Workarea;

namespace ALRATO.Views.AvaloniaUI
{
    public partial class MainForm : FormBase, IMainFormView, IWindowManagerView
    {
        private readonly DBExplorerControl mDBExplorer;
        private readonly DBExplorerDetailsControl mDBExplorerDetails;
        private readonly Panel mDBExplorerPanel;
        private readonly Panel mDBExplorerDetailsPanel;
        private readonly Menu mMainMenu;
        private readonly TextBlock mActiveTreeItemText;
        private readonly StackPanel mToolbarPanel;
        private readonly TabControl mMainTabControl;
        private readonly ObservableCollection<TabItem> mTabPages;
        private readonly IDictionary<MenuCommand, MenuItem> mMainMenuCommandButtons;
        private readonly IDictionary<MenuCommand, Button> mToolbarCommandButtons;
        private readonly Grid mMainGrid;
        private readonly Grid mDBExplorerGrid;
        private readonly MenuItem mWindowMenuItem;
        private readonly ObservableCollection<object> mWindowMenuWindowsList;
        private readonly List<MainFormWindowRecord> mWindowRecords;
        private readonly DialogHostHelper mDialogHostHelper;
        private bool mAllowClose;
        private bool mClosingForm;
        private MainFormViewPosition mPosition;
        private int mLockActiveWindowChanging;

        public MainForm(IDIContainer diContainer, IViewControlFactory viewControlFactory) : this()
        {
            if (diContainer == null)
                throw new ArgumentNullException(nameof(diContainer));
            if (viewControlFactory == null)
                throw new ArgumentNullException(nameof(viewControlFactory));
            
            // Регистрирую View необходимые панели DBExplorer
            diContainer.RegisterInstance<IDBExplorerTreeView>(mDBExplorer);
            diContainer.RegisterInstance<IDBExplorerDetailsView>(mDBExplorerDetails);
            diContainer.RegisterInstance<IWindowManagerView>(this);
            
            // Обработка Dialog-во
            var topGrid = this.FindControl<Grid>("topGrid");
            this.mDialogHostHelper = new DialogHostHelper(this, topGrid);
            diContainer.RegisterInstance<IDialogHost>(mDialogHostHelper);
            
            // Меню выбора текущего окна в MainForm            
            NextWindow = viewControlFactory.Create(this.FindControl<MenuItem>("miNextWindow"));
            PrevWindow = viewControlFactory.Create(this.FindControl<MenuItem>("miPrevWindow"));
            CloseAllWindow = viewControlFactory.Create(this.FindControl<MenuItem>("miCloseAll"));
            CloseAllButThisWindow = viewControlFactory.Create(this.FindControl<MenuItem>("miCloseAllButThis"));

            
            KeyBindings.Add(new KeyBinding()
            {
                Command = new FindInDBExplorerCommand(mDBExplorer),
                Gesture = new KeyGesture(Key.F3)
            });
        }


        public MainForm()
        {
            this.InitializeComponent();
#if DEBUG
            this.AttachDevTools();
#endif

            // Panels DBExplorer
            mDBExplorerPanel = this.Find<Panel>("paDBExplorer");
            mDBExplorerDetailsPanel = this.Find<Panel>("paDetails");

            mDBExplorer = new DBExplorerControl();
            mDBExplorerPanel.Children.Add(mDBExplorer);
            mDBExplorerDetails = new DBExplorerDetailsControl()
            {
                HorizontalAlignment = HorizontalAlignment.Stretch
            };
            mDBExplorerDetailsPanel.Children.Add(mDBExplorerDetails);

            // Main Panels and Grids
            mMainGrid = this.FindControl<Grid>("mainGrid");
            mDBExplorerGrid = this.FindControl<Grid>("explorerGrid");

            // Main Menus
            mMainMenu = this.FindControl<Menu>("mainMenu");
            mWindowMenuItem = this.FindControl<MenuItem>("windowMenu");

            mActiveTreeItemText = this.FindControl<TextBlock>("activeTreeItemText");
            
            // Toolbar
            mToolbarPanel = this.FindControl<StackPanel>("toolbarPanel");
            
            // MainForm 
            mMainTabControl = this.FindControl<TabControl>("mainTabControl");
            
            mTabPages = new ObservableCollection<TabItem>();
            mMainTabControl.ItemsSource = mTabPages;
            
            mMainMenuCommandButtons = new Dictionary<MenuCommand, MenuItem>();
            mToolbarCommandButtons = new Dictionary<MenuCommand, Button>();
            mWindowMenuWindowsList = new ObservableCollection<object>();
            foreach (object item in mWindowMenuItem.Items)
                mWindowMenuWindowsList.Add(item);
            mWindowMenuItem.Items.Clear();
            mWindowMenuItem.ItemsSource = mWindowMenuWindowsList;
            mWindowRecords = new List<MainFormWindowRecord>();
            mMainTabControl.SelectionChanged += TabControl_SelectionChanged;
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        private void FormOpened(object sender, EventArgs e)
        {
            OnViewShown?.Invoke();
        }

        private void FormClosing(object sender, WindowClosingEventArgs e)
        {
            if (mAllowClose)
                return;
            
            mClosingForm = true;
            try
            {
                OnViewClose();
                //Лочим закрытие окна
                e.Cancel = !mAllowClose;
            }
            finally
            {
                mClosingForm = false;
            }
        }

        public void CloseView()
        {
            mAllowClose = true;
            if (!mClosingForm)
                Close();
        }

        #region IMainFormView Members

        public void SetMainMenuCommands(MenuCommandList menuCommands)
        {
            mMainMenu.BeginInit();
            try
            {
                var items = new List<MenuItem>();
                foreach (var rootCommand in menuCommands)
                {
                    var item = new MenuItem() {
                        Header = rootCommand.Caption, 
                        Icon = BitmapConvertor.ToAvaloniaBitmap(rootCommand.Glyph)};
                    items.Add(item);
                    var itemItems = new List<object>();
                    bool firstChildCommand = true;
                    foreach (MenuCommand childCommand in rootCommand.Children)
                    {
                        if (childCommand.BeginGroup)
                            itemItems.Add(new Separator() {Classes = {"menu"}});
                        itemItems.Add(CreateMainMenuItem(childCommand));
                        if (childCommand.VisibleInMainToolbar)
                            CreateToolbarItem(childCommand, firstChildCommand);
                        firstChildCommand = false;
                    }
                    item.ItemsSource = itemItems;
                }
                items.Insert(items.Count - 1, mWindowMenuItem);
                mMainMenu.ItemsSource = null;
                mMainMenu.Items.Clear();
                mMainMenu.ItemsSource = items;
            }
            finally
            {
                mMainMenu.EndInit();
            }
        }

        private MenuItem CreateMainMenuItem(MenuCommand command)
        {
            var menuItem = new MenuItem()
            {
                Header = command.Caption,
                Icon = command.Glyph.ToAvaloniaImage(),
                Tag = command
            };
            menuItem.Click += MainMenuItemClick;
            mMainMenuCommandButtons[command] = menuItem;
            return menuItem;
        }

        private void CreateToolbarItem(MenuCommand command, bool beginGroup)
        {
            if (beginGroup && mToolbarPanel.Children.Count != 0)
                mToolbarPanel.Children.Add(new Separator() { Classes = { "toolbar" } });
            var button = new Button()
            {
                Content = (object)command.Glyph.ToAvaloniaImage() ?? command.Caption,
                Tag = command
            };
            ToolTip.SetTip(button, command.Caption);
            button.Click += ToolbarItemClick;
            mToolbarPanel.Children.Add(button);
            mToolbarCommandButtons[command] = button;
        }

        private void ToolbarItemClick(object sender, RoutedEventArgs e)
        {
            var tag = (sender as Control).Tag;
            var command = (MenuCommand)tag;
            OnMenuCommand?.Invoke(command);
        }
        
        private void MainMenuItemClick(object sender, RoutedEventArgs e)
        {
            var tag = (sender as Control).Tag;
            var command = (MenuCommand)tag;
            OnMenuCommand?.Invoke(command);
        }
        
        public void SetActiveItem(IWorkareaItem item)
        {
            mActiveTreeItemText.Text = item != null ? item.GetDisplayName() : string.Empty;
            foreach (var pair in mMainMenuCommandButtons)
            {
                var menuCommand = pair.Key;
                var menuItem = pair.Value;
                if (menuCommand.IsEnabledInMainMenu(item))
                    menuItem.IsEnabled = true;
                else if (item != null)
                {
                    MenuCommandState state = item.GetMenuCommandState(menuCommand);
                    if (state.Caption != string.Empty)
                        menuItem.Header = state.Caption;
                    menuItem.IsEnabled = state.Enabled;
                }
                else
                {
                    menuItem.IsEnabled = false;
                }
                
                if (mToolbarCommandButtons.TryGetValue(menuCommand, out var toolbarButton))
                    toolbarButton.IsEnabled = menuItem.IsEnabled;
            }
        }

        public void SetCaption(string caption)
        {
            Title = caption;
        }

        public void SetSizeForScreenshots()
        {
            if (WindowState == WindowState.Maximized)
                WindowState = WindowState.Normal;
            Width = 1214;
            Height = 757;
            mDBExplorerPanel.Width = 260;
        }
        
        public void SetSizeForScreenshots2()
        {
            if (WindowState == WindowState.Maximized)
                WindowState = WindowState.Normal;
            Width = 900;
            Height = 900 / 1.9;
            mDBExplorerPanel.Width = 260;
        }
        
        public void SetVisualTheme(ViewVisualTheme visualTheme)
        {
            var theme = visualTheme switch
            {
                ViewVisualTheme.Light => AvaloniaVisualTheme.Light,
                ViewVisualTheme.Dark => AvaloniaVisualTheme.Dark,
                _ => throw new NotImplementedException()
            };
            ThemeManager.VisualTheme = theme;
            ThemeManager.SetStyle(this);
            mDBExplorer.ApplyVisualTheme();
        }

        public void SetFontSize(int fontSize)
        {
        }

        #endregion

        private string GetMonitors()
        {
            var result = string.Empty;
            foreach (var screen in Screens.All)
                result += screen.WorkingArea.Width.ToString(System.Globalization.CultureInfo.InvariantCulture);
            return result;
        }
        
        MainFormViewPosition IMainFormView.Position
        {
            get =>
                new MainFormViewPosition
                {
                    Height = (int)Height,
                    Maximized = WindowState == WindowState.Maximized,
                    Monitors = GetMonitors(),
                    Width = (int)Width,
                    XPos = Position.X,
                    YPos = Position.Y,
                    DBExplorerWidth = (int)mMainGrid.ColumnDefinitions[0].ActualWidth,
                    DBExplorerDetailsHeight = (int)mDBExplorerGrid.RowDefinitions[2].ActualHeight
                };

            set
            {
                if (value.Monitors != GetMonitors())
                    return;
                mPosition = value;
                if (value.Maximized)
                {
                    WindowState = WindowState.Maximized;
                }
                else if (value.XPos > 0 && value.YPos > 0 && value.Width > 0 && value.Height > 0)
                {
                    Position = new PixelPoint(value.XPos, value.YPos);
                    Width = value.Width;
                    Height = value.Height;
                }
                if (mPosition.DBExplorerWidth > 0)
                    mMainGrid.ColumnDefinitions[0].Width = new GridLength(mPosition.DBExplorerWidth);
                if (mPosition.DBExplorerDetailsHeight > 0)
                    mDBExplorerGrid.RowDefinitions[2].Height = new GridLength(mPosition.DBExplorerDetailsHeight);
            }
        }

        public event MainFormViewNotifyDelegate OnViewShown;
        public event MainFormViewCloseDelegate OnViewClose;
        public event MainFormViewMenuCommandDelegate OnMenuCommand;

        private void WindowButtonClick(object sender, RoutedEventArgs e)
        {
            if (mLockActiveWindowChanging > 0)
                return;
            MainFormWindowRecord windowRecord = mWindowRecords.Find(r => r.MenuButton == sender);
            if (windowRecord != null)
                DoActiveWindowChanging(windowRecord.Window);
        }

        private void TabControl_SelectionChanged(object sender, SelectionChangedEventArgs args)
        {
            if (mLockActiveWindowChanging > 0)
                return;
            MainFormWindowRecord activeWindowRecord = mWindowRecords.Find(r => r.Page == mMainTabControl.SelectedItem);
            if (activeWindowRecord != null)
                DoActiveWindowChanging(activeWindowRecord.Window);
        }

        private void PageCloseButtonClick(object sender, RoutedEventArgs e)
        {
            MainFormWindowRecord windowRecord = mWindowRecords.Find(item => item.PageCloseButton == sender);
            if (windowRecord != null)
                OnCloseWindowClick?.Invoke(windowRecord.Window);
        }

        private void DoActiveWindowChanging(IWindowView window)
        {
            OnActiveWindowChanging?.Invoke(window);
        }

        public void SetActiveWindow(IWindowView activeWindow)
        {
            if (activeWindow == null)
                return;
            MainFormWindowRecord activeWindowRecord = GetWindowRecord(activeWindow);
            if (activeWindowRecord == null)
                return;
            mLockActiveWindowChanging++;
            try
            {
                mMainTabControl.SelectedItem = activeWindowRecord.Page;
                foreach (MainFormWindowRecord record in mWindowRecords)
                    record.SetActiveWindow(record.Window == activeWindow);
            }
            finally
            {
                mLockActiveWindowChanging--;
            }

            foreach (MainFormWindowRecord record in mWindowRecords)
            {
                record.Window.SetActiveWindow(record.Window == activeWindow);
            }
        }

        public void WindowChanged(IWindowView window)
        {
            MainFormWindowRecord windowRecord = GetWindowRecord(window);
            if (windowRecord != null)
                windowRecord.Update();
        }

        private MainFormWindowRecord GetWindowRecord(IWindowView window)
        {
            MainFormWindowRecord windowRecord = mWindowRecords.Find(item => item.Window == window);
            return windowRecord;
        }

        public void AddWindow(IWindowView window)
        {
            if (GetWindowRecord(window) != null)
                return;
            var windowRecord = new MainFormWindowRecord(window);
            mLockActiveWindowChanging++;
            try
            {
                windowRecord.MenuButton.Click += WindowButtonClick;
                windowRecord.PageCloseButton.Click += PageCloseButtonClick;
                mWindowMenuWindowsList.Add(windowRecord.MenuButton);
                mTabPages.Add(windowRecord.Page);
            }
            finally
            {
                mLockActiveWindowChanging--;
            }

            mWindowRecords.Add(windowRecord);
        }

        public void RemoveWindow(IWindowView window)
        {
            MainFormWindowRecord windowRecord = GetWindowRecord(window);
            if (windowRecord == null)
                return;
            mLockActiveWindowChanging++;
            try
            {
                windowRecord.MenuButton.Click -= WindowButtonClick;
                windowRecord.PageCloseButton.Click -= PageCloseButtonClick;
                bool removedFromMenu = mWindowMenuWindowsList.Remove(windowRecord.MenuButton);
                bool removedFromTabs = mTabPages.Remove(windowRecord.Page);
            }
            finally
            {
                mLockActiveWindowChanging--;
            }

            mWindowRecords.Remove(windowRecord);
        }

        public void SetSupportHieroglyphs(bool supportHieroglyphs)
        {
        }

        public IButtonViewControl NextWindow { get; }
        public IButtonViewControl PrevWindow { get; }
        public IButtonViewControl CloseAllWindow { get; }
        public IButtonViewControl CloseAllButThisWindow { get; }

        public event WindowManagerViewCloseWindow OnCloseWindowClick;

        public event MainFormViewActiveWindowChangingDelegate OnActiveWindowChanging;
        
        internal class FindInDBExplorerCommand : ICommand
        {
            private readonly DBExplorerControl mDBExplorerControl;

            internal FindInDBExplorerCommand(DBExplorerControl dbExplorerControl)
            {
                mDBExplorerControl = dbExplorerControl ?? throw new ArgumentNullException(nameof(dbExplorerControl));
            }
            public bool CanExecute(object parameter)
            {
                return true;
            }

            public void Execute(object parameter)
            {
                mDBExplorerControl.Find();
            }

            public event EventHandler CanExecuteChanged;
        }
    }
}
