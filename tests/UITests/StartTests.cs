/*
 * Headless UI tests that start the whole program through TestApp and check the main window: the
 * order of the top-level menus, the start page in the selected tab, and the About dialog opening
 * and closing. FindMenuItem and Click are internal so that WizardsTests can reuse them.
 */
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using ALRATO.MVP.Views;
using ALRATO.Views.AvaloniaUI;
using Avalonia.LogicalTree;
using Xunit;

namespace UITests
{
    public class StartTests
    {
        /// <summary>
        /// Looks only one level below the top menus, so a top-level header never matches. The
        /// header must equal the caption exactly, and a non-string header never matches. First
        /// throws if nothing matches.
        /// </summary>
        internal static MenuItem FindMenuItem(MainForm mainForm, string caption) =>
            mainForm.FindControl<Menu>("mainMenu").Items.OfType<MenuItem>()
                .SelectMany(root => root.Items.OfType<MenuItem>())
                .First(item => item.Header as string == caption);

        /// <summary>
        /// Raises the click event on the item itself, so its handlers run without the parent menu
        /// being opened.
        /// </summary>
        internal static void Click(MenuItem item) => item.RaiseEvent(new RoutedEventArgs(MenuItem.ClickEvent));

        [AvaloniaFact]
        public void Start_BuildsMenuWithWindowMenuBeforeHelpAndOpensStartPage()
        {
            var (_, mainForm) = TestApp.Start();
            var roots = mainForm.FindControl<Menu>("mainMenu").Items.OfType<MenuItem>().Select(i => i.Header).ToList();
            Assert.Equal("_Window", roots[roots.Count - 2]);
            Assert.Equal("Help", roots[roots.Count - 1]);
            var tabs = mainForm.FindControl<TabControl>("mainTabControl");
            Assert.IsType<StartPageForm>(((TabItem)tabs.SelectedItem).Content);
            Assert.True(FindMenuItem(mainForm, "About").IsEnabled);
        }

        [AvaloniaFact]
        public void AboutMenuEntry_OpensDialogOverMainWindowAndOkClosesIt()
        {
            var (_, mainForm) = TestApp.Start();
            var topGrid = mainForm.FindControl<Grid>("topGrid");
            int before = topGrid.Children.Count;
            Click(FindMenuItem(mainForm, "About"));
            // The dialog is expected to be added as a child of topGrid and removed again on Ok, so
            // the child count rises by one and then returns to its start value.
            Assert.Equal(before + 1, topGrid.Children.Count);
            var about = topGrid.GetLogicalDescendants().OfType<AboutForm>().Single();
            ((IAboutView)about).Ok.Click();
            Assert.Equal(before, topGrid.Children.Count);
        }
    }
}
