/*
 * A wizard page header loaded from markup. Its Caption and Text properties forward to two named
 * text blocks. Both are also registered as direct Avalonia properties, so markup and bindings
 * reach the same labels through the CLR accessors.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace ALRATO.Views.AvaloniaUI
{
  //---------------------------------------------------------------------------
  public class WizardHeaderPanel : UserControl
  {
    //-------------------------------------------------------------------------
    public WizardHeaderPanel()
    {
      InitializeComponent();
      // Fetched after loading, since the named text blocks exist only once the markup is in place.
      mCaptionLabel = this.FindControlEx<TextBlock>("captionLabel");
      mTextLabel = this.FindControlEx<TextBlock>("textLabel");
    }

    //-------------------------------------------------------------------------
    private void InitializeComponent()
    {
      AvaloniaXamlLoader.Load(this);
    }

    //-------------------------------------------------------------------------
    public string Caption
    {
      // There is no backing field; the text block is the only storage for the caption, as it is
      // for Text.
      get => mCaptionLabel.Text;
      set => mCaptionLabel.Text = value;
    }
    //-------------------------------------------------------------------------
    public string Text
    {
      get => mTextLabel.Text;
      set => mTextLabel.Text = value;
    }

    //-------------------------------------------------------------------------
    public static readonly DirectProperty<WizardHeaderPanel, string> CaptionProperty =
        AvaloniaProperty.RegisterDirect<WizardHeaderPanel, string>(
            "Caption", uc => uc.Caption, (uc, v) => uc.Caption = v);

    //-------------------------------------------------------------------------
    public static readonly DirectProperty<WizardHeaderPanel, string> TextProperty =
        AvaloniaProperty.RegisterDirect<WizardHeaderPanel, string>(
            "Text", uc => uc.Text, (uc, v) => uc.Text = v);

    //-------------------------------------------------------------------------
    private readonly TextBlock mCaptionLabel;
    private readonly TextBlock mTextLabel;
  }
}
