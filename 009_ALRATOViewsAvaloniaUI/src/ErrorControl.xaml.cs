/*
 * A user control that shows a message in a text block taken from its loaded markup. Message reads
 * and writes that block's Text directly, so the block must be found by the end of construction.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;

namespace ALRATO.Views.AvaloniaUI
{
    public class ErrorControl : UserControl
    {
        #region Constructors
        public ErrorControl()
        {
            InitializeComponent();

            MessageLabel = this.FindControlEx<TextBlock>("messageLabel");
        }
        #endregion

        #region Overrides
        private void InitializeComponent() => AvaloniaXamlLoader.Load(this);
        #endregion

        #region Properties

        public string Message
        {
            get => MessageLabel.Text;
            set => MessageLabel.Text = value;
        }

        public TextBlock MessageLabel { get; }

        #endregion
    }
}
