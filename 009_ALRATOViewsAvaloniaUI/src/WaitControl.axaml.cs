/*
 * A waiting panel loaded from markup. It exposes its message text block and abort button so the
 * caller can set the text and hook the abort click.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace ALRATO.Views.AvaloniaUI
{
  //---------------------------------------------------------------------------
  public class WaitControl : UserControl
  {
    //-------------------------------------------------------------------------
    public WaitControl()
    {
      InitializeComponent();
      // The lookups come after loading, because the named elements exist only once the markup has
      // been loaded.
      MessageLabel = this.FindControlEx<TextBlock>("messageLabel");
      AbortButton = this.FindControlEx<Button>("abortButton");
    }

    //-------------------------------------------------------------------------
    private void InitializeComponent()
    {
      AvaloniaXamlLoader.Load(this);
    }

    //-------------------------------------------------------------------------
    public string Message { get => MessageLabel.Text; set => MessageLabel.Text = value; }

    //-------------------------------------------------------------------------
    public TextBlock MessageLabel { get; }
    //-------------------------------------------------------------------------
    public Button AbortButton { get; }
  }
}
