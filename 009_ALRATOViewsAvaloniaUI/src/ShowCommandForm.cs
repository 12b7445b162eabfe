/*
 * Shows a command's text in a read-only dialog. The main constructor places a subclass-supplied
 * script viewer into the "textPanel" grid at cell (0,0), and wraps the OK and copy buttons as view
 * controls. SetCommandText then loads the text, and the copy handler puts that text on the
 * clipboard.
 */
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Markup.Xaml;
using System.IO;

namespace ALRATO.Views.AvaloniaUI
{
    public class ShowCommandForm : DialogControlBase, IShowCommandView
    {
        public ShowCommandForm()
        {
            this.InitializeComponent();
        }

        /// <summary>
        /// Fails at the ReadOnly assignment unless a subclass overrides CreateScriptViewerControl.
        /// </summary>
        public ShowCommandForm(ViewControlFactory viewControlFactory, IDialogHost dialogHost) : base(dialogHost)
        {
            InitializeComponent();
            mTextPanel = this.FindControlEx<Panel>("textPanel");
            PrepareFocusedControl(mTextPanel);

            SetTitle("Command Text (readonly)");

            Ok = viewControlFactory.Create(this.FindControlEx<Button>("okButton"));
            CopyToClipboard = viewControlFactory.Create(this.FindControlEx<Button>("copyToClipboardButton"));

            mScriptViewer = CreateScriptViewerControl();
            mScriptViewer.ReadOnly = true;
            mTextPanel.Children.Add(mScriptViewer);
            Grid.SetColumn(mScriptViewer, 0);
            Grid.SetRow(mScriptViewer, 0);
        }

        /// <summary>
        /// Base returns null; subclasses supply the viewer.
        /// </summary>
        protected virtual ScriptEditorControlBase CreateScriptViewerControl()
        {
            return null;
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        #region IShowCommandView Members

        public void SetCommandText(string text)
        {
            mScriptViewer.ScriptText = text;
        }

        #endregion

        #region IShowCommandView Members

        public IButtonViewControl CopyToClipboard { get; }

        #endregion

        /// <summary>
        /// Copies the viewer's current text, not a stored copy of what was set.
        /// </summary>
        private void CopyToClipboard_Click(object sender, RoutedEventArgs e)
        {
            Clipboard.SetText(mScriptViewer.ScriptText);
        }

        readonly ScriptEditorControlBase mScriptViewer;
        readonly Panel mTextPanel;
    }
}
