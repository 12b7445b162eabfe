using System.Collections.Generic;
using Avalonia.Controls;

namespace ALRATO.Views.AvaloniaUI
{
    public static class ContextMenuExtension
    {
        /// <summary>
        /// Gives the control a context menu with one entry per item, each running the item's
        /// command.
        /// </summary>
        public static void CreateContextMenu(this Control control, IEnumerable<ContextMenuItem> items)
        {
            var menu = new ContextMenu();
            foreach (var item in items)
            {
                menu.Items.Add(new MenuItem
                {
                    Header = item.Caption,
                    Command = item.Command,
                    InputGesture = item.Gesture,
                    Icon = item.Image != null ? new Image { Source = item.Image } : null
                });
                if (item.SeparatorAfter)
                    menu.Items.Add(new Separator());
            }
            control.ContextMenu = menu;
        }
    }
}
