/*
 * Builds a scrollable vertical stack once: a bold name line above a three-column grid. Each
 * SetDetails call refills the grid from scratch, first clearing its cells and rows and then adding
 * one auto-height row with three text cells for each detail.
 */
using System.Collections.Generic;
using Avalonia.Controls;
using Avalonia.Layout;
using Avalonia.Media;
using ALRATO.MVP.Views.DBExplorerTree;

namespace ALRATO.Views.AvaloniaUI
{
    /// <summary>
    /// The DB explorer's details panel: the selected item's name, then a type/name/value row per detail.
    /// </summary>
    public class DBExplorerDetailsControl : UserControl, IDBExplorerDetailsView
    {
        private readonly TextBlock mItemName = new TextBlock { FontWeight = FontWeight.Bold, Margin = new Avalonia.Thickness(4) };
        /// <summary>
        /// The type and name columns size to their widest text, and the value column takes the rest
        /// of the width.
        /// </summary>
        private readonly Grid mDetailsGrid = new Grid { ColumnDefinitions = new ColumnDefinitions("Auto,Auto,*") };

        public DBExplorerDetailsControl()
        {
            var panel = new StackPanel { Orientation = Orientation.Vertical };
            panel.Children.Add(mItemName);
            panel.Children.Add(mDetailsGrid);
            Content = new ScrollViewer { Content = panel };
        }

        public void SetDetails(string itemName, IEnumerable<DBExplorerDetailsViewItem> details)
        {
            mItemName.Text = itemName;
            // Both the cells and the row definitions are cleared, or rows from the previous item
            // would remain and new rows would be numbered after them.
            mDetailsGrid.Children.Clear();
            mDetailsGrid.RowDefinitions.Clear();
            foreach (var detail in details)
            {
                // The row index is read before the row is added, so the first detail goes into row
                // 0 and the second into row 1.
                int row = mDetailsGrid.RowDefinitions.Count;
                mDetailsGrid.RowDefinitions.Add(new RowDefinition(GridLength.Auto));
                string[] texts = { detail.ItemType, detail.Name, detail.Value };
                for (int column = 0; column < texts.Length; column++)
                {
                    var text = new TextBlock { Text = texts[column], Margin = new Avalonia.Thickness(4, 1) };
                    Grid.SetRow(text, row);
                    Grid.SetColumn(text, column);
                    mDetailsGrid.Children.Add(text);
                }
            }
        }
    }
}
