/*
 * Declares a factory that wraps concrete Avalonia controls in view-control interfaces, with the
 * interface chosen by control kind. Text boxes, file and directory pickers and script editors
 * become ITextViewControl. Numeric boxes become INumberViewControl, and check boxes and radio
 * buttons become ICheckViewControl.
 */
using Avalonia.Controls;

using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.Views.AvaloniaUI
{
    public interface IViewControlFactory
    {
        IButtonViewControl Create(MenuItem menuItem);
        ILabelViewControl CreateLabel(TextBlock textBlock);
        IButtonViewControl Create(Button button);
        /// <summary>
        /// The label TextBlock is optional and defaults to null, so callers may omit it.
        /// </summary>
        ITextViewControl Create(TextBox textBox, TextBlock label = null);
        /// <summary>
        /// Needs its own name rather than another Create overload, because Create(TextBox) already
        /// takes the same argument types.
        /// </summary>
        IComboEditViewControl CreateComboBox(TextBox textBox, TextBlock label = null);
        ITextViewControl Create(SaveFileControl saveFileControl, TextBlock label = null);
        ITextViewControl Create(OpenFileControl openFileControl, TextBlock label = null);
        ITextViewControl Create(OpenDirectoryControl openDirControl, TextBlock label = null);
        ITextViewControl Create(ScriptEditorControlBase scriptEditor, TextBlock label = null);        
        ICheckViewControl Create(CheckBox checkBox);
        ICheckViewControl Create(RadioButton radioButton);
        INumberViewControl Create(NumericBox numericBox, TextBlock label = null);
        INumberViewControl Create(NumericUpDown numericBox, TextBlock label = null);
        IComboEditViewControl Create(ComboBox comboBox, TextBlock label = null);
        IColorViewControl Create(ColorBox colorBox, TextBlock label = null);
    }
}
