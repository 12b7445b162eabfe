/*
 * Adapts a SaveFileControl to the text view-control interface, with the target file name as Value.
 * Text changes in the control raise ValueChanged, carrying this wrapper.
 */
using Avalonia.Controls;
using ALRATO.MVP.Views.ViewControl;
using System;

namespace ALRATO.Views.AvaloniaUI
{
    internal class SaveFileViewControl : ControlViewControl, ITextViewControl
    {
        private readonly SaveFileControl mSaveFileControl;

        internal SaveFileViewControl(SaveFileControl saveFileControl, TextBlock label = null)
            : base(saveFileControl, label)
        {
            mSaveFileControl = saveFileControl ?? throw new ArgumentNullException(nameof(saveFileControl));
            mSaveFileControl.SubscribeTextChanged((string value) =>
            {
                ValueChanged?.Invoke(this);
            });
        }

        public void SelectAll()
        {
            // Selects the control's text, then raises OnSelectAll, so subscribers run after the
            // selection.
            mSaveFileControl.SelectAll();
            OnSelectAll?.Invoke(this);
        }

        public bool ReadOnly
        {
            // Passes straight through to the control's IsReadOnly.
            get { return mSaveFileControl.IsReadOnly; }
            set
            {
                mSaveFileControl.IsReadOnly = value;
            }            
        }

        public string Value
        {
            // Reads and writes FileName directly.
            get { return mSaveFileControl.FileName; }
            set { mSaveFileControl.FileName = value; }
        }

        public event EditControlChangedDelegate<string>? ValueChanged;

        public event TextViewControlSelectAllControl OnSelectAll;
    }

}
