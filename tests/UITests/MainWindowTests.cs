/*
 * Drives the main window headlessly through its tabs, menus, toolbar, database explorer tree,
 * stacked dialogs, theme switching and start page. Most tests get the container and main form from
 * TestApp.Start, act as a user would by raising click events or calling the view interfaces, and
 * then check the visible state that results. Menu items are found and clicked through the
 * StartTests helpers, while the local Click picks the routed event that fits the control.
 */
using System;
using System.Drawing;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Styling;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.DBExplorerTree;
using ALRATO.MVP.Views.MainForm;
using ALRATO.MVPCommon.Workarea;
using ALRATO.Views.AvaloniaUI;
using Xunit;

namespace UITests
{
    public class MainWindowTests
    {
        /// <summary>
        /// MenuItem does not derive from Button, so a MenuItem is sent MenuItem.ClickEvent and any
        /// other control Button.ClickEvent.
        /// </summary>
        private static void Click(Control control) =>
            control.RaiseEvent(new RoutedEventArgs(control is MenuItem ? MenuItem.ClickEvent : Button.ClickEvent));

        [AvaloniaFact]
        public void Tabs_AddActivateCloseNextPrevAndCloseAllButThis()
        {
            var (_, mainForm) = TestApp.Start();
            var tabs = mainForm.FindControl<TabControl>("mainTabControl");
            MenuItem startPage = StartTests.FindMenuItem(mainForm, "Start Page");
            // After two clicks on Start Page, the tab control holds three tabs and the last one is
            // selected, which is where the navigation steps below start.
            StartTests.Click(startPage);
            StartTests.Click(startPage);
            var pages = tabs.Items.Cast<TabItem>().ToList();
            Assert.Equal(3, pages.Count);
            Assert.Same(pages[2], tabs.SelectedItem);

            // Next and Prev wrap around: Next from the last tab selects the first one, and Prev
            // from the first selects the last one again.
            IWindowManagerViewButtons(mainForm).Next.Click();
            Assert.Same(pages[0], tabs.SelectedItem);
            IWindowManagerViewButtons(mainForm).Prev.Click();
            Assert.Same(pages[2], tabs.SelectedItem);

            // With the middle tab selected, the only Button in its header Grid closes it, and the
            // selection moves to pages[2], not pages[0].
            tabs.SelectedItem = pages[1];
            Click(((Grid)pages[1].Header).Children.OfType<Button>().Single());
            Assert.Equal(new[] { pages[0], pages[2] }, tabs.Items.Cast<TabItem>());
            Assert.Same(pages[2], tabs.SelectedItem);

            // CloseAllButThis keeps only the selected tab, pages[2].
            IWindowManagerViewButtons(mainForm).CloseAllButThis.Click();
            Assert.Equal(new[] { pages[2] }, tabs.Items.Cast<TabItem>());
            // The Window menu keeps its own four entries, two separators and one entry a window.
            Assert.Equal(7, mainForm.FindControl<MenuItem>("windowMenu").ItemCount);
        }

        /// <summary>
        /// Gathers the form's next, previous and close-all-but-this window buttons into one tuple,
        /// reading the properties again on each call.
        /// </summary>
        private static (ALRATO.MVP.Views.ViewControl.IButtonViewControl Next, ALRATO.MVP.Views.ViewControl.IButtonViewControl Prev,
            ALRATO.MVP.Views.ViewControl.IButtonViewControl CloseAllButThis) IWindowManagerViewButtons(MainForm form) =>
            (form.NextWindow, form.PrevWindow, form.CloseAllButThisWindow);

        [AvaloniaFact]
        public void MenuAndToolbar_FollowCommandsAndActiveItemState()
        {
            // Built straight from the program's container instead of TestApp.Start, and never
            // shown, so the menu and toolbar are checked only through their controls.
            var mainForm = Cassandra.AvaloniaUI.Program.CreateContainer().Resolve<MainForm>();
            // BeginGroup puts a separator before Drop, so the Edit menu reads Copy, separator,
            // Drop, which the Items[1] check relies on.
            var command = new TestMenuCommand("Drop") { BeginGroup = true };
            MenuCommand clicked = null;
            mainForm.OnMenuCommand += c => clicked = c;
            mainForm.SetMainMenuCommands(new MenuCommandList(new MenuCommandGroup("Edit", new TestMenuCommand("Copy"), command), new MenuCommandGroup("Help")));
            var menuItem = StartTests.FindMenuItem(mainForm, "Drop");
            // A toolbar button carries its command in Tag, which is how this one is found.
            var toolbarButton = mainForm.FindControl<StackPanel>("toolbarPanel").Children.OfType<Button>().Single(b => b.Tag == command);
            Assert.IsType<Separator>(mainForm.FindControl<Menu>("mainMenu").Items.OfType<MenuItem>().First().Items[1]);

            mainForm.SetActiveItem(null);
            Assert.False(menuItem.IsEnabled);
            Assert.False(toolbarButton.IsEnabled);

            // The active item's command state both enables the command and replaces its caption,
            // so the menu header changes from Drop to Drop Keyspace.
            mainForm.SetActiveItem(new TestWorkareaItem("ks") { CommandState = new MenuCommandState("Drop Keyspace", true) });
            Assert.True(toolbarButton.IsEnabled);
            Assert.Equal("Drop Keyspace", menuItem.Header);
            // A toolbar click reports the same command object through OnMenuCommand.
            Click(toolbarButton);
            Assert.Same(command, clicked);
        }

        [AvaloniaFact]
        public void DBExplorer_TreeSelectionFindAndContextMenu()
        {
            var (container, mainForm) = TestApp.Start();
            var explorer = (DBExplorerControl)container.Resolve<IDBExplorerTreeView>();
            var root = new TestWorkareaItem("server");
            var users = new TestWorkareaItem("users", root);
            var user2 = new TestWorkareaItem("users2", root);
            IWorkareaItem focused = null;
            MenuCommand operation = null;
            explorer.OnFocusedItemChanged += item => focused = item;
            explorer.OnOperation += c => operation = c;

            // Only root is passed to AddItem, yet users can be focused afterwards, so the children
            // reach the tree through their root.
            explorer.BeginUpdate();
            explorer.AddItem(root, null);
            explorer.EndUpdate();
            explorer.FocusItem(users);
            Assert.Same(users, focused);

            // The search ignores case: USERS matches both users and users2, so the counter reads 1
            // of 2.
            explorer.FindControl<TextBox>("edFind").Text = "USERS";
            var info = explorer.FindControl<TextBlock>("laFindInfo");
            Assert.Equal("1 of 2", info.Text);
            Click(explorer.FindControl<Button>("bFindNext"));
            Assert.Equal("2 of 2", info.Text);
            Assert.Same(user2, focused);
            // On the last match, Find next is disabled and does not wrap around.
            Assert.False(explorer.FindControl<Button>("bFindNext").IsEnabled);
            Click(explorer.FindControl<Button>("bFindPrev"));
            Assert.Same(users, focused);
            var tree = explorer.FindControl<TreeView>("tree");
            tree.SelectAll();
            // Of the three, only users was selected through its node, so only it is cleared.
            explorer.ClearSelection();
            Assert.Equal(2, tree.SelectedItems.Count);

            // As in the main menu, BeginGroup on Drop puts a separator at index 1, so Drop is the
            // menu item at index 2.
            var drop = new TestMenuCommand("Drop") { BeginGroup = true };
            explorer.SetPopupCommands(new MenuCommandList(new TestMenuCommand("Refresh"), drop));
            var menu = explorer.FindControl<ContextMenu>("treeContextMenu");
            Assert.IsType<Separator>(menu.Items[1]);
            Click((MenuItem)menu.Items[2]);
            Assert.Same(drop, operation);
        }

        [AvaloniaFact]
        public void DialogHost_StacksDialogsAndReactivatesTheOneBelow()
        {
            var (_, mainForm) = TestApp.Start();
            var about = StartTests.FindMenuItem(mainForm, "About");
            StartTests.Click(about);
            StartTests.Click(about);
            // Each About click stacks another AboutForm in topGrid, and each one is wrapped in a
            // Border.
            var dialogs = mainForm.FindControl<Grid>("topGrid").GetLogicalDescendants().OfType<AboutForm>().ToList();
            Assert.Equal(2, dialogs.Count);
            var firstBorder = (Border)dialogs[0].Parent;
            // The lower dialog's Border has no brush while another dialog is on top. Closing the
            // top one with Ok gives it a brush again, which marks it active.
            Assert.Null(firstBorder.BorderBrush);
            ((IAboutView)dialogs[1]).Ok.Click();
            Assert.NotNull(firstBorder.BorderBrush);
            // The title bar's close button closes a dialog too.
            Click(dialogs[0].GetLogicalDescendants().OfType<Button>().First());
            Assert.Empty(mainForm.FindControl<Grid>("topGrid").GetLogicalDescendants().OfType<AboutForm>());
        }

        [AvaloniaFact]
        public void VisualTheme_SwitchesVariantAndRefusesOthers()
        {
            var (_, mainForm) = TestApp.Start();
            mainForm.SetVisualTheme(ViewVisualTheme.Dark);
            Assert.Equal(ThemeVariant.Dark, mainForm.RequestedThemeVariant);
            mainForm.SetVisualTheme(ViewVisualTheme.Light);
            Assert.Equal(ThemeVariant.Light, mainForm.RequestedThemeVariant);
            // Material is not handled by the form and throws NotImplementedException.
            Assert.Throws<NotImplementedException>(() => mainForm.SetVisualTheme(ViewVisualTheme.Material));
            // VisualTheme is static, so after SetStyle refuses this cast value with
            // NotSupportedException, the test sets Light again to keep the value from reaching
            // later tests.
            ThemeManager.VisualTheme = (AvaloniaVisualTheme)7;
            Assert.Throws<NotSupportedException>(() => ThemeManager.SetStyle(mainForm));
            ThemeManager.VisualTheme = AvaloniaVisualTheme.Light;
        }

        [AvaloniaFact]
        public void StartPage_RecentWindowsRaiseOpenAndPin()
        {
            var (container, _) = TestApp.Start();
            var startPage = container.Resolve<IStartPageView>();
            // A single recent window renders two buttons in recentPanel. The first opens it and
            // the second toggles its pin, and each passes that same instance to its event.
            var recent = new StartPageViewRecentWindow("ks1.users", "Table", "TableEditor", Color.Empty, null, false);
            StartPageViewRecentWindow opened = null, pinned = null;
            startPage.OnOpenRecent += w => opened = w;
            startPage.OnTogglePinned += w => pinned = w;
            startPage.SetRecentWindow(new[] { recent });
            var buttons = ((Control)startPage).FindControl<StackPanel>("recentPanel").GetLogicalDescendants().OfType<Button>().ToList();
            Assert.Equal(2, buttons.Count);
            Click(buttons[0]);
            Click(buttons[1]);
            Assert.Same(recent, opened);
            Assert.Same(recent, pinned);
        }
    }
}
