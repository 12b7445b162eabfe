using System;
using System.Linq;
using Avalonia.Controls;
using Avalonia.Headless.XUnit;
using ALRATO.MVP.Views;
using ALRATO.Views.AvaloniaUI;
using Xunit;

namespace UITests
{
    public class SharedControlsTests
    {
        [AvaloniaFact]
        public void XamlBackedControls_LoadWithTheirNamedParts()
        {
            TestApp.Start();
            Assert.NotNull(new NumericBox());
            Assert.NotNull(new ErrorControl().MessageLabel);
            Assert.NotNull(new WaitControl().AbortButton);
            Assert.NotNull(new WizardHeaderPanel());
            Assert.NotNull(new SSHTunnelOptionsControl());
            var script = new ScriptFromFileControl();
            Assert.NotNull(script.SaveLogToFileHint);
            Assert.NotNull(script.LogFileName);
            Assert.NotNull(new OpenDirectoryControl().Editor);
        }

        [AvaloniaFact]
        public void FileControls_RaiseTextChangedAndKeepTheFilterFromXaml()
        {
            TestApp.Start();
            var save = new ScriptFromFileControl().FindControl<SaveFileControl>("logFileBox");
            Assert.StartsWith("All Files (*.*)|*.*|Text Files", save.Filter);
            string seen = null;
            save.SubscribeTextChanged(value => seen = value);
            save.FileName = "out.log";
            Assert.Equal("out.log", seen);
            save.IsReadOnly = true;
            Assert.True(save.Editor.IsReadOnly);
            var open = new OpenFileControl();
            open.SubscribeTextChanged(value => seen = value);
            open.FileName = "in.cql";
            Assert.Equal("in.cql", seen);
            Assert.Equal("log", FileDialogHelper.FileDialogFilterFromString(save.Filter)[2].Extensions[0]);
        }
    }
}
