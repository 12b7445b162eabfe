/*
 * Builds the wrappers that adapt Avalonia controls to the MVP view-control interfaces. Each method
 * returns a new wrapper around the given control on every call, with no caching. Wrapping one
 * control twice therefore gives two wrappers that both subscribe to its events. The overload is
 * picked by the control's static type, and the optional label TextBlock is handed to the wrapper's
 * constructor.
 */
using Avalonia.Controls;
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.Views.AvaloniaUI
{
    public class ViewControlFactory : IViewControlFactory
    {
        public IButtonViewControl Create(MenuItem menuItem)
        {
            return new MenuItemViewControl(menuItem);
        }

        public IButtonViewControl Create(Button button)
        {
            return new ButtonViewControl(button);
        }

        public ITextViewControl Create(TextBox textBox, TextBlock label = null)
        {
            return new TextBoxViewControl(textBox, label);
        }

        /// <summary>
        /// A TextBox can be wrapped either as a combo edit here or as plain text through
        /// Create(TextBox); the separate name selects the combo form.
        /// </summary>
        public IComboEditViewControl CreateComboBox(TextBox textBox, TextBlock label = null)
        {
            return new ComboBoxViewControl2(textBox, label);
        }

        public ITextViewControl Create(SaveFileControl saveFileControl, TextBlock label = null)
        {
            return new SaveFileViewControl(saveFileControl, label);
        }

        public ITextViewControl Create(OpenFileControl openFileControl, TextBlock label = null)
        {
            return new OpenFileViewControl(openFileControl, label);
        }

        public ITextViewControl Create(OpenDirectoryControl openDirControl, TextBlock label = null)
        {
            return new OpenDirectoryViewControl(openDirControl, label);
        }

        public ITextViewControl Create(ScriptEditorControlBase scriptEditor, TextBlock label = null)
        {
            return new ScriptEditorViewControl(scriptEditor, label);
        }

        public ICheckViewControl Create(CheckBox checkBox)
        {
            return new CheckBoxViewControl(checkBox);
        }

        public ICheckViewControl Create(RadioButton radioButton)
        {
            return new RadioButtonViewControl(radioButton);
        }

        /// <summary>
        /// The NumericBox wrapper casts values to int, while the NumericUpDown one keeps decimals,
        /// though both return INumberViewControl.
        /// </summary>
        public INumberViewControl Create(NumericBox numericBox, TextBlock label = null)
        {
            return new NumberBoxViewControl(numericBox, label);
        }

        public INumberViewControl Create(NumericUpDown numericBox, TextBlock label = null)
        {
            return new NumberUpDownViewControl(numericBox, label);
        }

        /// <summary>
        /// Wraps the TextBlock itself as a label, unlike the label parameter of the other methods,
        /// which only accompanies another control.
        /// </summary>
        public ILabelViewControl CreateLabel(TextBlock textBlock)
        {
            return new TextBlockViewControl(textBlock);
        }

        public IComboEditViewControl Create(ComboBox comboBox, TextBlock label = null)
        {
            return new ComboBoxViewControl(comboBox, label);
        }

        public IColorViewControl Create(ColorBox colorBox, TextBlock label = null)
        {
            return new ColorBoxViewControl(colorBox, label);
        }
    }
}
