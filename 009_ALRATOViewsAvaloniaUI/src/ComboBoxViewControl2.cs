/*
 * Presents a TextBox through the combo edit interface, so a plain text field can stand where a
 * presenter expects a pick list. Value is the text itself, and SetItems keeps no list. SelectAll
 * only raises OnSelectAll for a listener to act on.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using Avalonia.Threading;
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.Views.AvaloniaUI
{
  //---------------------------------------------------------------------------
  internal class ComboBoxViewControl2 : ControlViewControl, IComboEditViewControl
  {
    //-------------------------------------------------------------------------
    private readonly Avalonia.Controls.TextBox mTextBox;

    //-------------------------------------------------------------------------
    internal ComboBoxViewControl2(TextBox textBox, TextBlock label = null)
      : base(textBox, label)
    {
      mTextBox = textBox ?? throw new ArgumentNullException(nameof(textBox));
    }

    //-------------------------------------------------------------------------
    public void SelectAll()
    {
      OnSelectAll?.Invoke(this);
    }

    //-------------------------------------------------------------------------
    public bool ReadOnly
    {
      // Read-only disables the text box, so it shares IsEnabled with the inherited Enabled
      // property.
      get => !mTextBox.IsEnabled;
      set => mTextBox.IsEnabled = !value;
    }

    //-------------------------------------------------------------------------
    public string Value
    {
      get => mTextBox.Text;
      set
      {
        // The text is written only when it really differs, so assigning the same text again leaves
        // the text box untouched.
        if (mTextBox.Text != value)
          mTextBox.Text = value;
      }
    }

    //-------------------------------------------------------------------------
    public event EditControlChangedDelegate<string> ValueChanged;

    public event TextViewControlSelectAllControl OnSelectAll;

    #region IComboViewControl Members

    //-------------------------------------------------------------------------
    public void SetItems(IEnumerable<string> items)
    {
    }

    #endregion
  }
}
