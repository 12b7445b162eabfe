/*
 * Adapts an Avalonia Button to the view-control interface used by presenters, and also serves as
 * an ICommand. A user click goes to BeforeClick first. Its handlers can veto the click through a
 * ref flag; otherwise the click raises OnClick. The Click method and ICommand.Execute raise
 * OnClick directly. Enabled state, and the CanExecuteChanged notice tied to it, come from the
 * ControlViewControl base.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using ALRATO.MVP.Views.ViewControl;
using System.Windows.Input;

namespace ALRATO.Views.AvaloniaUI
{
  //---------------------------------------------------------------------------
  internal class ButtonViewControl : ControlViewControl, IButtonViewControl
  {
    //-------------------------------------------------------------------------
    private readonly Button mButton;

    //-------------------------------------------------------------------------
    internal ButtonViewControl(Button button)
      : base(button)
    {
      mButton = button;
      mButton.Click += ButtonClick;
    }

    //-------------------------------------------------------------------------
    private void ButtonClick(object sender, RoutedEventArgs e)
    {
      if (BeforeClick != null)
      {
        var handled = false;
        // Every BeforeClick handler sees the same flag. If it ends up true, the routed event is
        // marked handled and OnClick is not raised.
        BeforeClick(this, ref handled);
        if (handled)
        {
          e.Handled = true;
          return;
        }
      }
      OnClick?.Invoke(this);
    }

    //-------------------------------------------------------------------------
    public void Click()
    {
      // Bypasses BeforeClick, so a click triggered from code cannot be vetoed.
      OnClick?.Invoke(this);
    }

    //-------------------------------------------------------------------------
    bool ICommand.CanExecute(object parameter)
    {
      // CanExecute mirrors Enabled, and the base class raises CanExecuteChanged whenever Enabled
      // actually changes, so command sources requery at the right moments.
      return Enabled;
    }

    //-------------------------------------------------------------------------
    void ICommand.Execute(object parameter)
    {
      if (Enabled) Click();
    }

    //-------------------------------------------------------------------------
    public string Caption
    {
      get
      {
        // Only text content counts. A button whose Content is another control reads as empty, and
        // the setter leaves such content as it is.
        if (mButton.Content is string result)
          return result;
        return string.Empty;
      }
      set
      {
        if (mButton.Content is string)
          mButton.Content = value;
      }
    }

    //-------------------------------------------------------------------------
    public string Hint
    {
      get
      {
        // A tooltip that is not a string also reads as empty.
        if (ToolTip.GetTip(mButton) is string result)
          return result;
        return string.Empty;
      }
      set
      {
        ToolTip.SetTip(mButton, value);
      }
    }
    //-------------------------------------------------------------------------
    public event ButtonControlBeforeClickDelegate BeforeClick;

    //-------------------------------------------------------------------------
    public event ButtonControlChangedDelegate OnClick;
  }
}
