/*
 * Loads the script-running form from its XAML, then looks up the named child controls once in the
 * constructor and exposes them as read-only properties.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views;

namespace ALRATO.Views.AvaloniaUI
{
    public class ScriptFromFileControl : UserControl
    {
        public ScriptFromFileControl()
        {
            // The XAML must load first, because the named controls that the lookups below search
            // for do not exist until then.
            InitializeComponent();
            ScriptFileNameControl = this.FindControlEx<OpenFileControl>("scriptFileBox");
            ScriptFileName = ScriptFileNameControl.Editor;
            AbortOnError = this.FindControlEx<CheckBox>("abortOnErrorBox");
            SaveLogToFile = this.FindControlEx<CheckBox>("writeLogFileBox");
            LogFileNameLabel = this.FindControlEx<TextBlock>("logFileLabel");
            // If the lookup returns null, LogFileName stays null rather than throwing.
            LogFileName = this.FindControlEx<SaveFileControl>("logFileBox")?.Editor;
            SaveLogToFileHint = this.FindControlEx<TextBlock>("scriptFileHint");            
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        public OpenFileControl ScriptFileNameControl { get; }
        public TextBox ScriptFileName { get; }
        public CheckBox SaveLogToFile { get; }
        public TextBox LogFileName { get; }
        public TextBlock LogFileNameLabel { get; }
        public CheckBox AbortOnError { get; }
        public TextBlock SaveLogToFileHint { get; }
    }
}
