/*
 * Drives each dialog of the app in a headless Avalonia session and checks both its controls and
 * the view interface it implements. Every test starts the app through TestApp.Start, opens a
 * dialog by clicking its menu item, finds controls by name and changes them by setting properties
 * or raising click events. Dialogs are hosted inside the main form's topGrid rather than in
 * separate windows. Closing is therefore checked by looking for the form in topGrid's logical tree
 * after OK, Cancel or the title-bar button.
 */
using System;
using System.Linq;
using System.Reflection;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using Avalonia.Threading;
using Avalonia.VisualTree;
using ALRATO.Views.AvaloniaUI;
using Cassandra.AvaloniaUI;
using NoSQLManager.Cassandra.Views;
using Xunit;

namespace UITests
{
    public class DialogsTests
    {
        /// <summary>
        /// RunJobs flushes work that the menu click posted to the UI dispatcher, so the dialog
        /// exists before the lookup. Single fails the test if there is no dialog of that type, or
        /// more than one.
        /// </summary>
        private static (Grid TopGrid, T Form) Open<T>(string caption) where T : DialogControlBase
        {
            var (_, mainForm) = TestApp.Start();
            StartTests.Click(StartTests.FindMenuItem(mainForm, caption));
            Dispatcher.UIThread.RunJobs();
            var topGrid = mainForm.FindControl<Grid>("topGrid");
            return (topGrid, topGrid.GetLogicalDescendants().OfType<T>().Single());
        }

        /// <summary>
        /// Expects the title bar to be the first child of mainGrid. The cast throws if another
        /// control comes first.
        /// </summary>
        private static DockPanel TitlePanel(Control form) => (DockPanel)form.FindControl<Grid>("mainGrid").Children[0];

        /// <summary>
        /// The title bar must hold exactly one TextBlock, which carries the caption.
        /// </summary>
        private static string Title(Control form) => TitlePanel(form).Children.OfType<TextBlock>().Single().Text;

        private static bool IsOpen(Grid topGrid, Control form) => topGrid.GetLogicalDescendants().Contains(form);

        /// <summary>
        /// Raises the routed click event directly rather than sending pointer input.
        /// </summary>
        private static void Click(Button button) => button.RaiseEvent(new RoutedEventArgs(Button.ClickEvent));

        [AvaloniaFact]
        public void Menu_ServerAndSchemaGroupsPrecedeHelp_RegisterServerOnToolbar()
        {
            var (_, mainForm) = TestApp.Start();
            var roots = mainForm.FindControl<Menu>("mainMenu").Items.OfType<MenuItem>().Select(i => (string)i.Header).ToList();
            // Server must sit directly before Schema, and Schema before Help. The first check also
            // fails if Server is missing.
            Assert.True(roots.IndexOf("Server") >= 0 && roots.IndexOf("Server") + 1 == roots.IndexOf("Schema"));
            Assert.True(roots.IndexOf("Schema") < roots.IndexOf("Help"));
            Assert.Contains(mainForm.FindControl<StackPanel>("toolbarPanel").Children.OfType<Button>(),
                b => (string)b.Content == "Register Server");
        }

        [AvaloniaFact]
        public void RegisterServer_HostListAuthenticationConnectionTypeAndPages()
        {
            var (topGrid, form) = Open<RegisterServerForm>("Register Server");
            IRegisterServerView view = form;
            var conn = form.FindControl<CassandraConnectionControl>("connectionControl");
            var hostBox = conn.FindControl<TextBox>("hostEditor");
            var add = conn.FindControl<Button>("addHostButton");
            var remove = conn.FindControl<Button>("removeHostButton");
            var list = conn.FindControl<ListBox>("hostsEditor");
            int hostsChanged = 0;
            view.OnHostsChanged += () => hostsChanged++;
            // With no host typed and none listed, both buttons start disabled.
            Assert.False(add.IsEnabled);
            Assert.False(remove.IsEnabled);

            // Whitespace-only text does not enable adding.
            hostBox.Text = "  ";
            Assert.False(add.IsEnabled);
            // The four adds show trimming and de-duplication. ' h1 ' is stored as h1 and the
            // second h1 is ignored, which leaves h1, h2, h3 with the last added host selected.
            foreach (var host in new[] { " h1 ", "h2", "h1", "h3" })
            {
                hostBox.Text = host;
                Click(add);
            }
            Assert.Equal(new[] { "h1", "h2", "h3" }, view.Hosts);
            Assert.Equal("h3", list.SelectedItem);
            // Removal moves the selection to a neighbour. Removing the middle h2 selects h3, which
            // is now at the removed index. Removing h3, the last item, selects h1. Removing h1
            // empties the list and disables the button.
            list.SelectedItem = "h2";
            Click(remove);
            Assert.Equal("h3", list.SelectedItem);
            Click(remove);
            Assert.Equal("h1", list.SelectedItem);
            Click(remove);
            Assert.Empty(view.Hosts);
            Assert.False(remove.IsEnabled);
            // Only checks that the event fired, not how many times.
            Assert.True(hostsChanged > 0);

            // The user name box stays disabled until authentication is switched on through the
            // view.
            Assert.False(conn.FindControl<TextBox>("userEditor").IsEnabled);
            view.UseAuthentication.Value = true;
            Assert.True(conn.FindControl<TextBox>("userEditor").IsEnabled);

            // Index 1 of the connect-to box swaps the host list for the bundle panel.
            conn.FindControl<ComboBox>("connectToBox").SelectedIndex = 1;
            Assert.False(conn.FindControl<Panel>("hostsPanel").IsVisible);
            Assert.True(conn.FindControl<Panel>("bundlePanel").IsVisible);

            // The side list and the tab control share indexes, so item 3 opens page 3.
            form.FindControl<ListBox>("treeList").SelectedIndex = 3;
            Assert.Equal(3, form.FindControl<TabControl>("tabControl").SelectedIndex);
            view.Cancel.Click();
            Assert.False(IsOpen(topGrid, form));
        }

        [AvaloniaFact]
        public void RegisterServer_RemoveFollowsTheHostSelection()
        {
            var (_, form) = Open<RegisterServerForm>("Register Server");
            var conn = form.FindControl<CassandraConnectionControl>("connectionControl");
            var list = conn.FindControl<ListBox>("hostsEditor");
            var remove = conn.FindControl<Button>("removeHostButton");
            ((IRegisterServerView)form).Hosts = new[] { "h1", "h2" };
            list.SelectedItem = null;
            Assert.False(remove.IsEnabled);
            list.SelectedItem = "h2";
            Assert.True(remove.IsEnabled);
        }

        [AvaloniaFact]
        public void Options_OpenAtPageAndSideListLandOnTheirPages()
        {
            var (topGrid, form) = Open<CassandraOptionsForm>("Options");
            ICassandraOptionsView view = form;
            var tabs = form.FindControl<TabControl>("tabControl");
            var pages = new[]
            {
                (OptionsViewPage.Preferences, "Preferences"), (OptionsViewPage.VisualOptions, "Visual Options"),
                (OptionsViewPage.CQLEditor, "CQL Editor"), (OptionsViewPage.DBExplorer, "DB Explorer"),
                (OptionsViewPage.TableEditor, "Table Editor"),
            };
            // Each listed enum page must open the tab with the matching header, and None is
            // refused with ArgumentOutOfRangeException.
            foreach (var (page, header) in pages)
            {
                view.OpenAtPage(page);
                Assert.Equal(header, ((TabItem)tabs.SelectedItem).Header);
            }
            Assert.Throws<ArgumentOutOfRangeException>(() => view.OpenAtPage(OptionsViewPage.None));
            // Picking side-list item 1 opens the Confirmations page.
            form.FindControl<ListBox>("treeList").SelectedIndex = 1;
            Assert.Equal("Confirmations", ((TabItem)tabs.SelectedItem).Header);
            view.Ok.Click();
            Assert.False(IsOpen(topGrid, form));
        }

        /// <summary>
        /// Sets a row property by reflection. A setter's exception arrives wrapped in
        /// TargetInvocationException, so the inner one is rethrown to let Assert.Throws see
        /// DataValidationException itself.
        /// </summary>
        private static void SetRow(object row, string property, string value)
        {
            try
            {
                row.GetType().GetProperty(property).SetValue(row, value);
            }
            catch (TargetInvocationException e)
            {
                throw e.InnerException;
            }
        }

        [AvaloniaFact]
        public void CreateKeyspace_StrategySwitchingDataCenterRowsAndValidation()
        {
            var (topGrid, form) = Open<CreateKeyspaceForm>("Create Keyspace");
            ICreateKeyspaceView view = form;
            var grid = form.FindControl<DataGrid>("dataCentersGrid");
            var add = form.FindControl<Button>("addDataCenterButton");
            var delete = form.FindControl<Button>("deleteDataCenterButton");
            // The name box has focus on open. The data-center grid and add button stay disabled
            // until network topology strategy is chosen.
            Assert.True(form.FindControl<TextBox>("keyspaceNameBox").IsFocused);
            Assert.False(grid.IsEnabled || add.IsEnabled);

            view.UseNetworkTopologyStrategy.Value = true;
            Assert.True(grid.IsEnabled && add.IsEnabled);
            Assert.False(delete.IsEnabled);
            int changed = 0;
            view.DataCentersChanged += () => changed++;
            // One click on add raises DataCentersChanged once and enables delete. It also adds a
            // row named dc with 2 replicas, which the grid selects and the row edits below rely
            // on.
            Click(add);
            Assert.Equal(1, changed);
            Assert.True(delete.IsEnabled);
            var dc = view.DataCenters.Single();
            Assert.Equal(("dc", 2), (dc.Name, dc.ReplicaCount));

            var row = grid.SelectedItem;
            // Row properties take strings. An empty name and a non-numeric count are refused,
            // while "3" is converted and reaches the view as replica count 3.
            Assert.Throws<DataValidationException>(() => SetRow(row, "Name", ""));
            Assert.Throws<DataValidationException>(() => SetRow(row, "ReplicaCount", "two"));
            SetRow(row, "ReplicaCount", "3");
            Assert.Equal(("dc", 3), (view.DataCenters.Single().Name, view.DataCenters.Single().ReplicaCount));

            // After the list is replaced, delete removes east and leaves west, which shows that
            // the first row is the selected one.
            view.DataCenters = new[] { new KeyspaceViewDataCenter("east", 1), new KeyspaceViewDataCenter("west", 2) };
            Click(delete);
            Assert.Equal("west", view.DataCenters.Single().Name);

            // Back on simple strategy, the grid and all its buttons are disabled.
            view.UseSimpleStrategy.Value = true;
            Assert.False(grid.IsEnabled || add.IsEnabled || delete.IsEnabled);
            view.SetEditMode(true);
            Assert.Equal("Edit Keyspace", Title(form));
            // The single button in the title bar closes the dialog.
            Click(TitlePanel(form).Children.OfType<Button>().Single());
            Assert.False(IsOpen(topGrid, form));
        }

        [AvaloniaFact]
        public void CreateKeyspace_EditAndDeleteFollowTheDataCenterSelection()
        {
            var (_, form) = Open<CreateKeyspaceForm>("Create Keyspace");
            ICreateKeyspaceView view = form;
            var grid = form.FindControl<DataGrid>("dataCentersGrid");
            view.UseNetworkTopologyStrategy.Value = true;
            view.DataCenters = new[] { new KeyspaceViewDataCenter("east", 1), new KeyspaceViewDataCenter("west", 2) };
            // Edit and delete follow the grid selection: both are off with nothing selected and
            // both are on once row 1 is selected.
            grid.SelectedItem = null;
            Assert.False(form.FindControl<Button>("editDataCenterButton").IsEnabled || form.FindControl<Button>("deleteDataCenterButton").IsEnabled);
            grid.SelectedIndex = 1;
            Assert.True(form.FindControl<Button>("editDataCenterButton").IsEnabled && form.FindControl<Button>("deleteDataCenterButton").IsEnabled);
        }

        [AvaloniaFact]
        public void CreateKeyspace_RefusedCellTipShowsTheMessageOnly()
        {
            var (_, form) = Open<CreateKeyspaceForm>("Create Keyspace");
            ((ICreateKeyspaceView)form).UseNetworkTopologyStrategy.Value = true;
            Click(form.FindControl<Button>("addDataCenterButton"));
            // RunJobs lets the new row's cell editor appear, and exactly one TextBox must then
            // exist in the grid. Emptying it makes CommitEdit fail, and the editor's errors must
            // hold just the validation message, not an exception object.
            Dispatcher.UIThread.RunJobs();
            var grid = form.FindControl<DataGrid>("dataCentersGrid");
            var editor = grid.GetVisualDescendants().OfType<TextBox>().Single();
            editor.Text = "";
            Assert.False(grid.CommitEdit());
            Assert.Equal(new object[] { "Data center cannot be empty." }, DataValidationErrors.GetErrors(editor));
        }

        [AvaloniaFact]
        public void CreateColumn_EditModeNewTableModeAndTypedValues()
        {
            var (topGrid, form) = Open<CreateColumnForm>("Create Column");
            ICreateColumnView view = form;
            var nameBox = form.FindControl<TextBox>("nameBox");
            Assert.True(nameBox.IsFocused);
            // Edit mode switches the title both ways.
            view.SetEditMode(true);
            Assert.Equal("Edit Column", Title(form));
            view.SetEditMode(false);
            Assert.Equal("New Column", Title(form));
            // Typed values reach the view's properties straight away.
            nameBox.Text = "id";
            form.FindControl<TextBox>("typeBox").Text = "uuid";
            form.FindControl<CheckBox>("staticBox").IsChecked = true;
            Assert.Equal(("id", "uuid", true), (view.ColumnName.Value, view.ColumnType.Value, view.Static.Value));
            // The key check boxes show only in new-table mode: partition key hides when it is off,
            // and clustering key shows when it is on.
            view.SetNewTableMode(false);
            Assert.False(form.FindControl<CheckBox>("partitionKeyBox").IsVisible);
            view.SetNewTableMode(true);
            Assert.True(form.FindControl<CheckBox>("clusteringKeyBox").IsVisible);
            view.Ok.Click();
            Assert.False(IsOpen(topGrid, form));
        }

        [AvaloniaFact]
        public void CreateUser_EditModeAndTypedValues()
        {
            var (topGrid, form) = Open<CreateUserForm>("Create User");
            ICreateUserView view = form;
            // The remaining dialogs get the same checks: starting focus, the title in edit mode,
            // typed values reaching the view, and closing through its button.
            Assert.True(form.FindControl<TextBox>("userNameBox").IsFocused);
            view.SetEditMode(true);
            Assert.Equal("Edit User", Title(form));
            form.FindControl<TextBox>("userNameBox").Text = "ann";
            form.FindControl<TextBox>("confirmPasswordBox").Text = "pw";
            form.FindControl<CheckBox>("superuserBox").IsChecked = true;
            Assert.Equal(("ann", "pw", true), (view.UserName.Value, view.ConfirmPassword.Value, view.Superuser.Value));
            view.Cancel.Click();
            Assert.False(IsOpen(topGrid, form));
        }

        [AvaloniaFact]
        public void CreateTrigger_TypedValues()
        {
            var (topGrid, form) = Open<CreateTriggerForm>("Create Trigger");
            ICreateTriggerView view = form;
            // Without a SetEditMode call, the title reads Create Trigger.
            Assert.Equal("Create Trigger", Title(form));
            Assert.True(form.FindControl<TextBox>("triggerNameBox").IsFocused);
            form.FindControl<TextBox>("classNameBox").Text = "org.Trigger";
            Assert.Equal("org.Trigger", view.ClassName.Value);
            view.Ok.Click();
            Assert.False(IsOpen(topGrid, form));
        }

        [AvaloniaFact]
        public void CreateIndex_EditModeAndTypedValues()
        {
            var (topGrid, form) = Open<CreateIndexForm>("Create Index");
            ICreateIndexView view = form;
            // Focus starts on the column combo box rather than on the name box.
            Assert.True(form.FindControl<ComboBox>("columnNameBox").IsFocused);
            view.SetEditMode(false);
            Assert.Equal("New Index", Title(form));
            form.FindControl<TextBox>("indexNameBox").Text = "ix";
            // Options are typed into a CQL editor control, and its ScriptText feeds the view's
            // Options value.
            form.FindControl<CqlEditorControl>("optionsBox").ScriptText = "{'mode': 'CONTAINS'}";
            Assert.Equal(("ix", "{'mode': 'CONTAINS'}"), (view.IndexName.Value, view.Options.Value));
            view.Ok.Click();
            Assert.False(IsOpen(topGrid, form));
        }

        [AvaloniaFact]
        public void CreateRole_EditModeAndTypedValues()
        {
            var (topGrid, form) = Open<CreateRoleForm>("Create Role");
            ICreateRoleView view = form;
            Assert.True(form.FindControl<TextBox>("roleNameBox").IsFocused);
            view.SetEditMode(true);
            Assert.Equal("Edit Role", Title(form));
            form.FindControl<TextBox>("roleNameBox").Text = "admin";
            form.FindControl<CheckBox>("canLoginBox").IsChecked = true;
            form.FindControl<CqlEditorControl>("optionsBox").ScriptText = "{'a': 1}";
            Assert.Equal(("admin", true, "{'a': 1}"), (view.RoleName.Value, view.CanLogin.Value, view.Options.Value));
            view.Cancel.Click();
            Assert.False(IsOpen(topGrid, form));
        }

        [AvaloniaFact]
        public void UserTypeColumn_EditModeAndTypedValues()
        {
            var (topGrid, form) = Open<UserTypeColumnForm>("User Type Column");
            IUserTypeColumnView view = form;
            Assert.True(form.FindControl<TextBox>("nameBox").IsFocused);
            view.SetEditMode(true);
            // This dialog shows the same Edit Column title as the table column dialog.
            Assert.Equal("Edit Column", Title(form));
            form.FindControl<TextBox>("typeBox").Text = "int";
            Assert.Equal("int", view.ColumnType.Value);
            view.Cancel.Click();
            Assert.False(IsOpen(topGrid, form));
        }
    }
}
