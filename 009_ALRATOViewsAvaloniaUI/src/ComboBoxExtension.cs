/*
 * Lets callers subscribe an action to a combo box's SelectedItem and later drop every such
 * subscription for that box, with one shared manager holding the handles for all combo boxes.
 */
using System;
using Avalonia.Controls;
using Avalonia.Controls.Primitives;

namespace ALRATO.Views.AvaloniaUI
{
    public static class ComboBoxExtension
    {
        public static void SubscribeSelectedItemChanged(this ComboBox comboBox, Action<object?> action)
        {
            gSubscribeManager.Subscribe(comboBox, SelectingItemsControl.SelectedItemProperty, action);
        }

        public static void UnsubscribeAll(this ComboBox comboBox)
        {
            gSubscribeManager.UnsubscribeAll(comboBox);
        }

        private static readonly ControlSubscribeManager<ComboBox, object?> gSubscribeManager = new();
    }
}
