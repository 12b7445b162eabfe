/*
 * Lets callers subscribe an action to a radio button's IsChecked value and later drop every such
 * subscription for that button, with one shared manager holding the handles for all radio buttons.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace ALRATO.Views.AvaloniaUI
{
    public static class RadioButtonExtension
    {
        public static void SubscribeCheckedChanged(this RadioButton radioButton, Action<bool?> action)
        {
            gSubscribeManager.Subscribe(radioButton, ToggleButton.IsCheckedProperty, action);
        }

        public static void UnsubscribeAll(this RadioButton radioButton)
        {
            gSubscribeManager.UnsubscribeAll(radioButton);
        }

        private static readonly ControlSubscribeManager<RadioButton, bool?> gSubscribeManager = new();
    }
}
