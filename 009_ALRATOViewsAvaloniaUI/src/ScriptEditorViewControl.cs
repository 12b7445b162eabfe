/*
 * Adapts a script editor control to the text view-control interface, with the script text as
 * Value. The editor's OnScriptChanged event is forwarded as ValueChanged, carrying this wrapper
 * instead of the editor.
 */
using Avalonia.Controls;
using ALRATO.MVP.Views.ViewControl;
using System;

namespace ALRATO.Views.AvaloniaUI
{
    internal class ScriptEditorViewControl : ControlViewControl, ITextViewControl
    {
        private readonly ScriptEditorControlBase mScriptEditor;

        internal ScriptEditorViewControl(ScriptEditorControlBase scriptEditor, TextBlock label = null)
            : base(scriptEditor, label)
        {
            if (scriptEditor == null)
                throw new ArgumentNullException(nameof(scriptEditor));
            mScriptEditor = scriptEditor;
            // The handler ignores the editor argument, so listeners get the wrapper.
            mScriptEditor.OnScriptChanged += (ScriptEditorControlBase value) =>
            {
                ValueChanged?.Invoke(this);
            };
        }

        public void SelectAll()
        {
            // The selection in the editor comes before OnSelectAll is raised.
            mScriptEditor.SelectAll();
            OnSelectAll?.Invoke(this);
        }

        public bool ReadOnly
        {
            // Maps to the editor's own ReadOnly property rather than IsReadOnly.
            get { return mScriptEditor.ReadOnly; }
            set
            {
                mScriptEditor.ReadOnly = value;
            }            
        }

        public string Value
        {
            get { return mScriptEditor.ScriptText; }
            set { mScriptEditor.ScriptText = value; }
        }

        public event EditControlChangedDelegate<string>? ValueChanged;

        public event TextViewControlSelectAllControl OnSelectAll;
    }
}
