/*
 * Adapts an OpenFileControl to the text view-control interface, with the chosen file name as
 * Value. Any text change in the control raises ValueChanged, carrying this wrapper rather than the
 * control.
 */
using Avalonia.Controls;
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.Views.AvaloniaUI
{
    internal class OpenFileViewControl : ControlViewControl, ITextViewControl
    {
        private readonly OpenFileControl mOpenFileControl;

        internal OpenFileViewControl(OpenFileControl openFileControl, TextBlock label = null)
            : base(openFileControl, label)
        {
            // Rejects a null control with ArgumentNullException before subscribing to it.
            if (openFileControl == null)
                throw new System.ArgumentNullException(nameof(openFileControl));
            mOpenFileControl = openFileControl;
            mOpenFileControl.SubscribeTextChanged((string value) =>
            {
                ValueChanged?.Invoke(this);
            });
        }

        public void SelectAll()
        {
            // The selection happens before OnSelectAll is raised.
            mOpenFileControl.SelectAll();
            OnSelectAll?.Invoke(this);
        }

        public bool ReadOnly
        {
            get { return mOpenFileControl.IsReadOnly; }
            set
            {
                mOpenFileControl.IsReadOnly = value;
            }            
        }

        public string Value
        {
            // Reads and writes FileName directly, with no checks on the path.
            get { return mOpenFileControl.FileName; }
            set { mOpenFileControl.FileName = value; }
        }

        public event EditControlChangedDelegate<string>? ValueChanged;

        public event TextViewControlSelectAllControl OnSelectAll;
    }
}
