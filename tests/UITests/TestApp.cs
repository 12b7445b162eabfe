using Avalonia;
using Avalonia.Headless;
using ALRATO.DI;
using ALRATO.Views.AvaloniaUI;
using Cassandra.AvaloniaUI;

[assembly: AvaloniaTestApplication(typeof(UITests.TestApp))]

namespace UITests
{
    /// <summary>
    /// The program's own application class on the headless platform.
    /// </summary>
    public static class TestApp
    {
        public static AppBuilder BuildAvaloniaApp() =>
            AppBuilder.Configure<Cassandra.AvaloniaUI.App>().UseHeadless(new AvaloniaHeadlessPlatformOptions());

        /// <summary>
        /// The start's container and main window, shown, as the program joins them.
        /// </summary>
        public static (IDIContainer Container, MainForm MainForm) Start()
        {
            IDIContainer container = Program.CreateContainer();
            MainForm mainForm = Program.Start(container);
            mainForm.Show();
            FormBase.gMainWindow = mainForm;
            return (container, mainForm);
        }
    }
}
