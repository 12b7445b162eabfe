/*
 * Adapts a TextBox to the text view-control interface, with an optional label TextBlock passed to
 * the base. Each text change raises ValueChanged with this wrapper, and SelectAll selects the text
 * before raising OnSelectAll.
 */
using Avalonia.Controls;
using ALRATO.MVP.Views.ViewControl;
using System;

namespace ALRATO.Views.AvaloniaUI
{
    internal class TextBoxViewControl : ControlViewControl, ITextViewControl
    {
        private readonly TextBox mTextBox;

        internal TextBoxViewControl(TextBox textBox, TextBlock label = null)
            : base(textBox, label)
        {
            if (textBox == null)
                throw new ArgumentNullException(nameof(textBox));
            mTextBox = textBox;
            mTextBox.SubscribeTextChanged((TextBox sender, string value) =>
            {
                ValueChanged?.Invoke(this);
            });
        }

        public void SelectAll()
        {
            mTextBox.SelectAll();
            OnSelectAll?.Invoke(this);
        }

        public bool ReadOnly
        {
            get { return mTextBox.IsReadOnly; }
            set { mTextBox.IsReadOnly = value; }
        }

        public string Value 
        { 
            // Passes Text through with no trimming or conversion.
            get { return mTextBox.Text; } 
            set { mTextBox.Text = value; } 
        }

        public event EditControlChangedDelegate<string>? ValueChanged;

        public event TextViewControlSelectAllControl OnSelectAll;
    }
}
