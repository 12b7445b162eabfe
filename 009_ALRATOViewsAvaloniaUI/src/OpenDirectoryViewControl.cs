/*
 * Adapts an OpenDirectoryControl to the text view-control interface, with the chosen directory
 * name as Value. Text changes in the control raise ValueChanged, carrying this wrapper rather than
 * the control.
 */
using Avalonia.Controls;
using ALRATO.MVP.Views.ViewControl;
using System;

namespace ALRATO.Views.AvaloniaUI
{
    internal class OpenDirectoryViewControl : ControlViewControl, ITextViewControl
    {
        private readonly OpenDirectoryControl mOpenDirControl;

        internal OpenDirectoryViewControl(OpenDirectoryControl openDirControl, TextBlock label = null)
            : base(openDirControl, label)
        {
            mOpenDirControl = openDirControl ?? throw new ArgumentNullException(nameof(openDirControl));
            mOpenDirControl.SubscribeTextChanged((string value) =>
            {
                ValueChanged?.Invoke(this);
            });
        }

        /// <summary>
        /// Selects the control's text first, then raises OnSelectAll, so listeners run after the
        /// selection is made.
        /// </summary>
        public void SelectAll()
        {
            mOpenDirControl.SelectAll();
            OnSelectAll?.Invoke(this);
        }

        public bool ReadOnly
        {
            get { return mOpenDirControl.IsReadOnly; }
            set
            {
                mOpenDirControl.IsReadOnly = value;
            }
        }

        public string Value 
        { 
            // Reads and writes DirName directly; no path checks are made here.
            get { return mOpenDirControl.DirName; } 
            set { mOpenDirControl.DirName = value; } 
        }

        public event EditControlChangedDelegate<string>? ValueChanged;

        public event TextViewControlSelectAllControl OnSelectAll;
    }
}
