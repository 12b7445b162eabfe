/*
 * Adapts a RadioButton to the check view-control interface, raising ValueChanged on each change of
 * checked state. ReadOnly is the inverse of IsEnabled, so making it read-only also disables the
 * button.
 */
using Avalonia.Controls;
using ALRATO.MVP.Views.ViewControl;
using System;

namespace ALRATO.Views.AvaloniaUI
{
    internal class RadioButtonViewControl : ControlViewControl, ICheckViewControl
    {
        private readonly RadioButton mRadioButton;

        internal RadioButtonViewControl(RadioButton radioButton)
            : base(radioButton, null)
        {
            mRadioButton = radioButton ?? throw new ArgumentNullException(nameof(radioButton));
            mRadioButton.SubscribeCheckedChanged((bool? value) =>
            {
                ValueChanged?.Invoke(this);
            });
        }

        public void SelectAll()
        {
        }

        public bool ReadOnly
        {
            get { return !mRadioButton.IsEnabled; }
            set { mRadioButton.IsEnabled = !value; }
        }

        public bool Value
        {
            // Reads IsChecked.Value, so the getter needs a non-null checked state; a null state
            // throws InvalidOperationException.
            get { return mRadioButton.IsChecked.Value; }
            set { mRadioButton.IsChecked = value; }
        }

        public event EditControlChangedDelegate<bool>? ValueChanged;
    }
}
