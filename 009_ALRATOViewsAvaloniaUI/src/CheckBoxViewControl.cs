/*
 * Wraps an Avalonia CheckBox as a boolean edit control. Value maps onto IsChecked, and each
 * checked-state change reported by the box is passed on through ValueChanged.
 */
using Avalonia.Controls;
using ALRATO.MVP.Views.ViewControl;
using System;

namespace ALRATO.Views.AvaloniaUI
{
  //---------------------------------------------------------------------------
  internal class CheckBoxViewControl : ControlViewControl, ICheckViewControl
  {
    //-------------------------------------------------------------------------
    private readonly CheckBox mCheckBox;

    //-------------------------------------------------------------------------
    internal CheckBoxViewControl(CheckBox checkBox)
      : base(checkBox)
    {
      if (checkBox == null)
        throw new ArgumentNullException(nameof(checkBox));

      mCheckBox = checkBox;

      // The new state handed to the callback is not forwarded. Listeners receive only the wrapper
      // and read the current state from Value.
      mCheckBox.SubscribeCheckedChanged(
        value =>
        {
          ValueChanged?.Invoke(this);
        });
    }

    //-------------------------------------------------------------------------
    public void SelectAll()
    {
    }

    //-------------------------------------------------------------------------
    public bool ReadOnly
    {
      // Read-only is expressed by disabling the box, so it shares IsEnabled with the inherited
      // Enabled property. Setting ReadOnly true therefore also makes Enabled read false.
      get => !mCheckBox.IsEnabled;
      set => mCheckBox.IsEnabled = !value;
    }

    //-------------------------------------------------------------------------
    public bool Value
    {
      get => mCheckBox.IsChecked.Value;
      set => mCheckBox.IsChecked = value;
    }

    //-------------------------------------------------------------------------
    public event EditControlChangedDelegate<bool> ValueChanged;
  }
}
