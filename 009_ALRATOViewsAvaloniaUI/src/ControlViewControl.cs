/*
 * Base for the view-control wrappers. It holds one Avalonia control plus an optional caption
 * TextBlock, and keeps the two in step for enabling and visibility. Derived wrappers pass both to
 * this constructor and may override SetEnabled or SetVisible. Changes to Enabled are also
 * published as CanExecuteChanged, which lets ICommand-implementing subclasses such as the button
 * wrapper reuse it.
 */
using Avalonia.Controls;
using ALRATO.MVP.Views.ViewControl;
using System;

namespace ALRATO.Views.AvaloniaUI
{
  //---------------------------------------------------------------------------
  public abstract class ControlViewControl : IViewControl
  {
    //-------------------------------------------------------------------------
    private readonly Avalonia.Controls.Control mControl;
    //-------------------------------------------------------------------------
    private readonly TextBlock mTextLabel;

    //-------------------------------------------------------------------------
    protected ControlViewControl(Avalonia.Controls.Control control, TextBlock label = null)
    {
      if (control == null)
        throw new ArgumentNullException(nameof(control));
      mControl = control;
      mTextLabel = label;
    }

    #region IControlViewControl Members

    //-------------------------------------------------------------------------
    public virtual void SetFocus()
    {
      // Controls that cannot take focus are skipped rather than asked to focus.
      if (mControl.Focusable)
        mControl.Focus();
    }

    //-------------------------------------------------------------------------
    protected virtual void SetEnabled(bool value)
    {
      mControl.IsEnabled = value;
      if (mTextLabel != null)
        mTextLabel.IsEnabled = value;
    }

    //-------------------------------------------------------------------------
    protected virtual void SetVisible(bool value)
    {
      mControl.IsVisible = value;
      if (mTextLabel != null)
        mTextLabel.IsVisible = value;
    }

    //-------------------------------------------------------------------------
    public bool Enabled
    {
      get
      {
        return mControl.IsEnabled;
      }
      set
      {
        // IsEnabled is read before and after the overridable setter, so CanExecuteChanged fires
        // only on a real change. For example, setting true on an already enabled control raises
        // nothing.
        var oldValue = Enabled;
        SetEnabled(value);
        if (oldValue != Enabled)
          CanExecuteChanged?.Invoke(this, new EventArgs());
      }
    }

    //-------------------------------------------------------------------------
    public bool Visible
    {
      get
      {
        return mControl.IsVisible;
      }
      set
      {
        // OnVisibleChanged is raised on every assignment, even when visibility does not change.
        SetVisible(value);
        OnVisibleChanged?.Invoke(this);
      }
    }

    //-------------------------------------------------------------------------
    public event ViewControlVisibleChangedDelegate OnVisibleChanged;

    #endregion

    //-------------------------------------------------------------------------
    public event EventHandler CanExecuteChanged;
  }
}
