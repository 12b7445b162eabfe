/*
 * Main sets Avalonia up without running it. It builds a container that maps each view interface to
 * its Avalonia form, and Start builds the main form, wires its menu and opens the start page
 * before the form is shown. Each menu entry resolves its view from the container only when it is
 * chosen. OpenScreen then puts a window view into the MainWindowManager's tabs, or shows any other
 * view as a dialog that OK, Cancel or the close box will close. The menu handler captures the
 * container and the window manager, so both live as long as the main form's handler does.
 */
using System;
using Avalonia;
using ALRATO.DI;
using ALRATO.MVP.ProcessModel.View;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.WindowManager;
using ALRATO.MVPCommon.Workarea;
using ALRATO.Views.AvaloniaUI;
using ALRATO.Views.AvaloniaUI.Dialogs;
using NoSQLManager.Cassandra.Views;

namespace Cassandra.AvaloniaUI
{
    /// <summary>
    /// The start: builds the application, the container and the main window, hands the main window
    /// its menu and opens the start page.
    /// </summary>
    public static class Program
    {
        [STAThread]
        public static void Main(string[] args)
        {
            // The platform and the App are initialised but no application lifetime is started, so
            // showing the main form is left to ShowView below.
            BuildAvaloniaApp().SetupWithoutStarting();
            // Application.Current exists only once the setup above has run, so this assignment has
            // to come after it and before Start resolves any form.
            FormBase.AppBuilder = Application.Current;
            Start(CreateContainer()).ShowView();
        }

        /// <summary>
        /// UsePlatformDetect picks the windowing and rendering backends for the operating system it
        /// runs on.
        /// </summary>
        public static AppBuilder BuildAvaloniaApp() => AppBuilder.Configure<App>().UsePlatformDetect();

        public static IDIContainer CreateContainer()
        {
            var container = new DIContainer();
            // The container registers itself, so anything resolved from it that asks for
            // IDIContainer gets this same container.
            container.RegisterInstance<IDIContainer>(container);
            // RegisterType builds a new object on every Resolve, as UtilTests checks, so each menu
            // click opens a fresh form.
            container.RegisterType<IViewControlFactory, ViewControlFactory>();
            container.RegisterType<IStartPageView, StartPageForm>();
            container.RegisterType<IAboutView, AboutForm>();
            container.RegisterType<IRegisterServerView, RegisterServerForm>();
            container.RegisterType<ICassandraOptionsView, CassandraOptionsForm>();
            container.RegisterType<ICreateKeyspaceView, CreateKeyspaceForm>();
            container.RegisterType<ICreateColumnView, CreateColumnForm>();
            container.RegisterType<ICreateIndexView, CreateIndexForm>();
            container.RegisterType<ICreateUserView, CreateUserForm>();
            container.RegisterType<ICreateRoleView, CreateRoleForm>();
            container.RegisterType<ICreateTriggerView, CreateTriggerForm>();
            container.RegisterType<IUserTypeColumnView, UserTypeColumnForm>();
            container.RegisterType<IConfirmationDialogView, ConfirmationDialogControl>();
            container.RegisterType<IErrorDialogView, ErrorDialogControl>();
            container.RegisterType<IInformationDialogView, InformationDialogControl>();
            container.RegisterType<IInputDialogView, InputDialogControl>();
            container.RegisterType<IShowCommandView, ShowCqlCommandForm>();
            container.RegisterType<IProgressView, ProgressForm>();
            container.RegisterType<IEnterLicenseCodeView, EnterLicenseCodeForm>();
            container.RegisterType<IDataEditorView, DataEditorControl2>();
            container.RegisterType<ICQLEditorView, CqlEditorForm>();
            container.RegisterType<IUdfEditorView, UdfEditorForm>();
            container.RegisterType<IAggregateEditorView, AggregateEditorForm>();
            container.RegisterType<IUserTypeEditorView, UserTypeEditorForm>();
            container.RegisterType<IViewEditorView, ViewEditorForm>();
            container.RegisterType<IImportFileView, ImportFileForm>();
            container.RegisterType<IExportFileView, ExportFilesForm>();
            container.RegisterType<ICopyDatabaseView, CopyDatabaseForm>();
            container.RegisterType<ICQLDumpView, CqlDumpForm>();
            // This is a second, named mapping of the same interface. An unnamed
            // Resolve<ICQLDumpView>() still gives CqlDumpForm, and the name "Duplicate Table"
            // gives DuplicateTableForm.
            container.RegisterType<ICQLDumpView, DuplicateTableForm>("Duplicate Table");
            return container;
        }

        public static MenuCommandList CreateMainMenu()
        {
            // The third argument marks the entries shown in the main toolbar: Register Server, CQL
            // Editor and Start Page. Captions also become window and dialog titles, and Start
            // looks up Start Page by its caption.
            return new MenuCommandList(
                new MenuCommandGroup("Server",
                    new ScreenMenuCommand("Register Server", c => c.Resolve<IRegisterServerView>(), true),
                    new ScreenMenuCommand("Options", c => c.Resolve<ICassandraOptionsView>())),
                new MenuCommandGroup("Schema",
                    new ScreenMenuCommand("Create Keyspace", c => c.Resolve<ICreateKeyspaceView>()),
                    new ScreenMenuCommand("Create Column", c => c.Resolve<ICreateColumnView>()),
                    new ScreenMenuCommand("Create Index", c => c.Resolve<ICreateIndexView>()),
                    new ScreenMenuCommand("Create User", c => c.Resolve<ICreateUserView>()),
                    new ScreenMenuCommand("Create Role", c => c.Resolve<ICreateRoleView>()),
                    new ScreenMenuCommand("Create Trigger", c => c.Resolve<ICreateTriggerView>()),
                    new ScreenMenuCommand("User Type Column", c => c.Resolve<IUserTypeColumnView>())),
                new MenuCommandGroup("Editors",
                    new ScreenMenuCommand("CQL Editor", c => NewCqlEditor(c), true),
                    new ScreenMenuCommand("UDF Editor", c => c.Resolve<IUdfEditorView>()),
                    new ScreenMenuCommand("Aggregate Editor", c => c.Resolve<IAggregateEditorView>()),
                    new ScreenMenuCommand("User Type Editor", c => c.Resolve<IUserTypeEditorView>()),
                    new ScreenMenuCommand("View Editor", c => c.Resolve<IViewEditorView>())),
                new MenuCommandGroup("Tools",
                    new ScreenMenuCommand("Import File", c => c.Resolve<IImportFileView>()),
                    new ScreenMenuCommand("Export Files", c => c.Resolve<IExportFileView>()),
                    new ScreenMenuCommand("Copy Database", c => c.Resolve<ICopyDatabaseView>()),
                    new ScreenMenuCommand("CQL Dump", c => c.Resolve<ICQLDumpView>()),
                    new ScreenMenuCommand("Duplicate Table", c => c.Resolve<ICQLDumpView>("Duplicate Table"))),
                new MenuCommandGroup("Help",
                    new ScreenMenuCommand("Start Page", c => c.Resolve<IStartPageView>(), true),
                    new ScreenMenuCommand("About", c => c.Resolve<IAboutView>()),
                    new ScreenMenuCommand("Enter Registration Code", c => c.Resolve<IEnterLicenseCodeView>())));
        }

        /// <summary>
        /// The CQL editor opens with one empty script tab to type in; further tabs are the caller's.
        /// </summary>
        private static ICQLEditorView NewCqlEditor(IDIContainer container)
        {
            var editor = container.Resolve<ICQLEditorView>();
            editor.AddTab(0, string.Empty, "Script 1", false);
            return editor;
        }

        /// <summary>
        /// Builds the main window with its menu and the start page; the caller shows it.
        /// </summary>
        public static MainForm Start(IDIContainer container)
        {
            // MainForm is resolved by its concrete class, which is not registered above; the
            // container builds it from its constructor.
            var mainForm = container.Resolve<MainForm>();
            // The main form serves as the IWindowManagerView. The manager subscribes to its events
            // in its constructor, and after that only the menu handler below holds a reference to
            // the manager.
            var windowManager = new MainWindowManager(mainForm);
            MenuCommandList mainMenu = CreateMainMenu();
            mainForm.SetMainMenuCommands(mainMenu);
            // No workarea item is active yet. Every ScreenMenuCommand is enabled whatever the
            // active item, so the whole menu can be used at once.
            mainForm.SetActiveItem(null);
            mainForm.OnViewClose += mainForm.CloseView;
            // The cast holds because CreateMainMenu builds only ScreenMenuCommand entries; any
            // other MenuCommand kind in the menu would throw InvalidCastException here.
            mainForm.OnMenuCommand += command => OpenScreen((ScreenMenuCommand)command, container, windowManager);
            // The name must match the caption of the Help entry exactly.
            OpenScreen((ScreenMenuCommand)mainMenu.FindByName("Start Page", true), container, windowManager);
            return mainForm;
        }

        private static void OpenScreen(ScreenMenuCommand command, IDIContainer container, MainWindowManager windowManager)
        {
            // The view is resolved on each call, so choosing the same entry twice opens two
            // windows or two dialogs.
            object view = command.ResolveView(container);
            if (view is IWindowView window)
            {
                // Only an empty caption is replaced by the menu caption; a null caption or one set
                // by the form stays as it is.
                if (window.Caption == string.Empty)
                    window.Caption = command.Caption;
                windowManager.OpenWindow(window);
                return;
            }
            // Any view that is not a window is treated as a dialog, and the cast throws
            // InvalidCastException if it is neither.
            var dialog = (IDialogView)view;
            (dialog as DialogControlBase)?.SetTitle(command.Caption);
            // OK and Cancel both just close the dialog, and either button may be null, so each is
            // wired only if it is present.
            if (dialog.Ok != null)
                dialog.Ok.OnClick += _ => dialog.CloseView();
            if (dialog.Cancel != null)
                dialog.Cancel.OnClick += _ => dialog.CloseView();
            // A close from the window frame is always allowed and closes the view.
            dialog.OnClosePressed += (out bool allowClose) =>
            {
                allowClose = true;
                dialog.CloseView();
            };
            // The task is discarded, so OpenScreen returns at once without waiting for the dialog
            // to close.
            _ = dialog.ShowDialogAsync();
        }
    }
}
