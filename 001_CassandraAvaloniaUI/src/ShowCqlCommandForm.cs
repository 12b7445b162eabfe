using ALRATO.Views.AvaloniaUI;

namespace Cassandra.AvaloniaUI
{
    /// <summary>
    /// The command viewer: shows a CQL command read-only in a CQL editor.
    /// </summary>
    public class ShowCqlCommandForm : ShowCommandForm
    {
        public ShowCqlCommandForm(ViewControlFactory viewControlFactory, IDialogHost dialogHost) : base(viewControlFactory, dialogHost)
        {
        }

        protected override ScriptEditorControlBase CreateScriptViewerControl()
        {
            return new CqlEditorControl();
        }
    }
}
