/*
 * Wraps an Avalonia ComboBox as a pick-list edit control whose Value is the selected string.
 * SetItems replaces both the shown list and a private copy used to validate values, and it
 * suppresses ValueChanged while doing so. Other selection changes raise ValueChanged. SelectAll
 * selects nothing itself; it only raises OnSelectAll for a listener to handle.
 */
using System;
using System.Collections.Generic;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Controls.ApplicationLifetimes;
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.Views.AvaloniaUI
{
  //---------------------------------------------------------------------------
  internal class ComboBoxViewControl : ControlViewControl, IComboEditViewControl
  {
    //-------------------------------------------------------------------------
    private bool mLockChanges = false;
    //-------------------------------------------------------------------------
    private readonly ComboBox mComboBox;
    /// <summary>
    /// Copy of the current items, used to decide whether a string assigned to Value can be
    /// selected.
    /// </summary>
    private readonly List<string> mItems;

    //-------------------------------------------------------------------------
    internal ComboBoxViewControl(ComboBox comboBox, TextBlock label = null)
      : base(comboBox, label)
    {
      mItems = new List<string>();
      mComboBox = comboBox ?? throw new ArgumentNullException(nameof(comboBox));

      mComboBox.SubscribeSelectedItemChanged(
        value =>
        {
          if (!mLockChanges)
            ValueChanged?.Invoke(this);
        });
    }

    //-------------------------------------------------------------------------
    public void SelectAll()
    {
      OnSelectAll?.Invoke(this);
    }

    //-------------------------------------------------------------------------
    public bool ReadOnly
    {
      get => !mComboBox.IsEnabled;
      set => mComboBox.IsEnabled = !value;
    }

    //-------------------------------------------------------------------------
    public string Value
    {
      // Any selection that is not a string, including no selection, reads as an empty string.
      get => mComboBox.SelectedItem is string result ? result : string.Empty;
      set
      {
        // Example: with items A and B, assigning C clears the selection, and Value then reads as
        // an empty string.
        if (mItems.IndexOf(value) != -1)
          mComboBox.SelectedItem = value;
        else
        {
          mComboBox.SelectedItem = null;
        }
      }
    }

    //-------------------------------------------------------------------------
    public event EditControlChangedDelegate<string> ValueChanged;

    public event TextViewControlSelectAllControl OnSelectAll;

    #region IComboViewControl Members

    //-------------------------------------------------------------------------
    public void SetItems(IEnumerable<string> items)
    {
      mLockChanges = true;
      mItems.Clear();
      mItems.AddRange(items);
      // The combo box receives the caller's sequence itself, while mItems holds a materialized
      // copy taken just before.
      mComboBox.ItemsSource = items;
      mLockChanges = false;
    }

    #endregion
  }
}
