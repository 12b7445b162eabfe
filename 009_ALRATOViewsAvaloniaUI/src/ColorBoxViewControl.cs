/*
 * Wraps a ColorBox as a color edit control. It converts between Avalonia colors and
 * System.Drawing.Color, and uses Color.Empty to stand for "no color". Color changes reported by
 * the box are forwarded through ValueChanged.
 */
using System;
using Avalonia;
using Avalonia.Controls;
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.Views.AvaloniaUI
{
  //---------------------------------------------------------------------------
  internal class ColorBoxViewControl : ControlViewControl, IColorViewControl
  {
    //-------------------------------------------------------------------------
    private readonly ColorBox mColorBox;

    //-------------------------------------------------------------------------
    internal ColorBoxViewControl(ColorBox colorBox, TextBlock label = null)
      : base(colorBox, label)
    {
      if (colorBox == null)
        throw new ArgumentNullException(nameof(colorBox));

      mColorBox = colorBox;

      // Listeners get only the wrapper and read the converted color from Value.
      mColorBox.SubscribeColorChanged(
        value =>
        {
          ValueChanged?.Invoke(this);
        });
    }

    //-------------------------------------------------------------------------
    public void SelectAll()
    { }

    //-------------------------------------------------------------------------
    public bool ReadOnly
    {
      // Unlike the check box wrapper, read-only maps to the box's own IsReadOnly, so Enabled stays
      // independent.
      get => mColorBox.IsReadOnly;
      set
      {
        mColorBox.IsReadOnly = value;
      }
    }

    //-------------------------------------------------------------------------
    public System.Drawing.Color Value
    {
      // A box with no selected color, or one flagged as empty, reads as Color.Empty. Otherwise the
      // alpha, red, green and blue channels are copied one to one.
      get => mColorBox.IsColorSelected && !mColorBox.IsEmptyColor ?
        System.Drawing.Color.FromArgb(mColorBox.Color.A, mColorBox.Color.R, mColorBox.Color.G, mColorBox.Color.B) :
        System.Drawing.Color.Empty;
      set
      {
        // Packed ARGB values are compared rather than Color instances. Any color whose packed
        // value equals that of Color.Empty therefore clears the box by setting IsEmptyColor.
        if (value.ToArgb() != System.Drawing.Color.Empty.ToArgb())
          mColorBox.Color = new Avalonia.Media.Color(value.A, value.R, value.G, value.B);
        else
          mColorBox.IsEmptyColor = true;
      }
    }

    //-------------------------------------------------------------------------
    public event EditControlChangedDelegate<System.Drawing.Color> ValueChanged;
  }
}
