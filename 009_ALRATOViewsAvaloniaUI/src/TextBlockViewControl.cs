/*
 * Adapts a TextBlock to the label view-control interface. Caption reads and writes its Text, and
 * no separate label is passed to the base.
 */
using Avalonia.Controls;
using ALRATO.MVP.Views.ViewControl;
using System;

namespace ALRATO.Views.AvaloniaUI
{
    internal class TextBlockViewControl : ControlViewControl, ILabelViewControl
    {
        private readonly TextBlock mTextBlock;

        internal TextBlockViewControl(TextBlock textBlock)
            : base(textBlock, null)
        {
            // A null TextBlock throws ArgumentNullException.
            if (textBlock == null)
                throw new ArgumentNullException(nameof(textBlock));
            mTextBlock = textBlock;
        }

        public string Caption 
        { 
            get { return mTextBlock.Text; } 
            set { mTextBlock.Text = value; } 
        }
    }
}
