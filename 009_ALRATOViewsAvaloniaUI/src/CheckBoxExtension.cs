/*
 * Lets callers subscribe an action to a check box's IsChecked value and later drop every such
 * subscription for that box, with one shared manager holding the handles for all check boxes.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace ALRATO.Views.AvaloniaUI
{
    public static class CheckBoxExtension
    {
        public static void SubscribeCheckedChanged(this CheckBox checkBox, Action<bool?> action)
        {
            gSubscribeManager.Subscribe(checkBox, ToggleButton.IsCheckedProperty, action);
        }

        public static void UnsubscribeAll(this CheckBox checkBox)
        {
            gSubscribeManager.UnsubscribeAll(checkBox); 
        }

        private static readonly ControlSubscribeManager<CheckBox, bool?> gSubscribeManager = new();
    }
}
