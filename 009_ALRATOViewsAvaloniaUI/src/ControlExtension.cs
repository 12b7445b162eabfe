/*
 * Extension helpers for Avalonia controls. They cover a named lookup that throws instead of
 * returning null, a watcher that keeps a preceding Separator's visibility in step with a control,
 * and a context menu builder. The builder turns ContextMenuItem entries into MenuItems. It also
 * attaches a shared Opened handler that re-queries each command, so the entries match the current
 * command state whenever the menu opens.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.LogicalTree;
using ALRATO.MVP.Views;
using System;
using System.Collections.Generic;
using System.Linq;

namespace ALRATO.Views.AvaloniaUI
{
    public static class ControlExtension
    {
        public static TControl FindControlEx<TControl>(this Control control, string controlName)
            where TControl : Control
        {
            var ctrl = control.FindControl<TControl>(controlName);

            // Throws a plain Exception naming the control, so a name missing from the markup fails
            // at lookup and not later on a null reference.
            if (ctrl == null)
                throw new Exception(controlName + " not found.");
            return ctrl;
        }

        public static void HidePreviousSeparatorIfHidden(this Control control)
        {
            // The observable yields the current value when subscribed and again on each change;
            // the handle is discarded, so the subscription lasts as long as the control.
            var f = control.GetObservable(Avalonia.Visual.IsVisibleProperty);
            f.Subscribe(new Avalonia.Reactive.AnonymousObserver<bool>((isVisible) =>
            {
                // Searches the parent's logical children for the control's index; the control must
                // already have a parent when the value arrives.
                for (int i = 0; i < ((ILogical)control.Parent).LogicalChildren.Count; i++)
                    if (((ILogical)control.Parent).LogicalChildren[i] == control)
                    {
                        // The first child has no previous sibling, and a previous sibling that is
                        // not a Separator is left unchanged.
                        if (i == 0) return;
                        if (((ILogical)control.Parent).LogicalChildren[i - 1] is not Separator separator) return;
                        // Example: with children Separator then Button, hiding the Button hides
                        // the Separator, and showing it shows the Separator again.
                        separator.IsVisible = control.IsVisible;
                        return;
                    }
             }));
        }

        /// <summary>
        /// Gives the control a context menu of the given entries, each run by its command; an entry
        /// whose command cannot run is hidden each time the menu opens.
        /// </summary>
        public static void CreateContextMenu(this Control control, IEnumerable<ContextMenuItem> items)
        {
            var contextMenu = new ContextMenu();
            foreach (ContextMenuItem item in items)
            {
                var menuItem = new MenuItem() { Header = item.Caption, Command = item.Command, InputGesture = item.Gesture };
                if (item.Image != null)
                    menuItem.Icon = new Image() { Source = item.Image };
                contextMenu.Items.Add(menuItem);
                if (item.SeparatorAfter)
                    contextMenu.Items.Add(new Separator());
            }
            // One static handler serves every menu built here and uses sender to find which menu
            // opened.
            contextMenu.Opened += contextMenu_MenuOpened;
            control.ContextMenu = contextMenu;
        }

        private static void contextMenu_MenuOpened(object? sender, RoutedEventArgs e)
        {
            var contextMenu = (ContextMenu)(sender as ContextMenu);
            // OfType skips the separators, and items without a command keep whatever state they
            // had.
            foreach (MenuItem menuItem in contextMenu.Items.OfType<MenuItem>())
            {
                if (menuItem.Command != null)
                {
                    // CanExecute is asked with a null parameter, and its answer sets both enabled
                    // and visible, so an entry that cannot run disappears instead of greying out.
                    var val = menuItem.Command.CanExecute(null);
                    menuItem.IsEnabled = val;
                    menuItem.IsVisible = val;
                }
            }
        }

    }
}
