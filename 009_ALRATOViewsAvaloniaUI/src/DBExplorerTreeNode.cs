/*
 * A bindable model for one tree row, wrapping a workarea item and raising change notifications,
 * through SetAndNotify, for caption, image, color, selection and expansion. Each node built from
 * an item is registered in a static dictionary shared by all instances, and FindNodeByItem looks
 * items up in it. Remove and ClearNodes unregister whole subtrees, so the map keeps only nodes
 * that are still attached. The parameterless constructor makes the item-less root. The text color
 * comes from the item's own color if it has one, and otherwise from the current visual theme.
 */
namespace ALRATO.Views.AvaloniaUI
{
   using System;
   using System.Collections.Generic;
   using System.Collections.ObjectModel;
   using Avalonia.Media;
   using ALRATO.MVP.Views;
   using ALRATO.MVPCommon.Workarea;

   // Implementation of data bindings for Avalonia TreeView.
   internal class DBExplorerTreeNode : ActiveItem
   {
      internal DBExplorerTreeNode()
      {
         // An ObservableCollection, so the bound TreeView sees inserts and removals as they
         // happen.
         mNodes = new ObservableCollection<DBExplorerTreeNode>();
         Caption = string.Empty;
      }

      internal DBExplorerTreeNode(IWorkareaItem item, DBExplorerTreeNode parentNode)
         : this()
      {
         if (item == null)
            throw new ArgumentNullException(nameof(item));

         if (parentNode == null)
            throw new ArgumentNullException(nameof(parentNode));

         WorkareaItem = item;
         ParentNode = parentNode;
         UpdateCaptionAndIcon();

         // Used to find node by item quickly.
         gWorkareaItemToTreeNodeMap.Add(item, this);
      }

      public string Caption
      {
         get => mCaption;
         // The private setter means only UpdateCaptionAndIcon changes the caption.
         private set => SetAndNotify(ref mCaption, value, nameof(Caption));
      }

      public IImage Image
      {
         get => mImage;
         private set => SetAndNotify(ref mImage, value, nameof(Image));
      }

      public IBrush Color
      {
         get => mColor;
         private set => SetAndNotify(ref mColor, value, nameof(Color));
      }

      public bool IsSelected
      {
         get => mIsSelected;
         set => SetAndNotify(ref mIsSelected, value, nameof(IsSelected));
      }

      public bool IsExpanded
      {
         get => mIsExpanded;
         set => SetAndNotify(ref mIsExpanded, value, nameof(IsExpanded));
      }

      public IReadOnlyCollection<DBExplorerTreeNode> Nodes => mNodes;

      internal IWorkareaItem WorkareaItem
      {
         get;
      }

      internal DBExplorerTreeNode ParentNode
      {
         get;
      }

      internal void Add(DBExplorerTreeNode childNode)
      {
         mNodes.Add(childNode);
      }

      internal void InsertAfter(DBExplorerTreeNode childNode, IWorkareaItem addAfterItem)
      {
         // Find item.
         int index = -1;
         // Stops at the first match and stores the position after it. For children [A, B, C] with
         // addAfterItem B, index is 2 and the new node lands between B and C.
         for (int i = 0; i < mNodes.Count && index == -1; i++)
         {
            if (mNodes[i].WorkareaItem == addAfterItem)
               index = i + 1;
         }

         mNodes.Insert(index, childNode);
      }

      internal void Remove()
      {
         ParentNode.mNodes.Remove(this);
         RemoveNodeWithChildrenFromMap(this);
      }

      internal void ClearNodes()
      {
         // Map entries for every descendant are dropped before the list is emptied.
         foreach (var node in mNodes)
            RemoveNodeWithChildrenFromMap(node);

         mNodes.Clear();
      }

      private void RemoveNodeWithChildrenFromMap(DBExplorerTreeNode node)
      {
         gWorkareaItemToTreeNodeMap.Remove(node.WorkareaItem);
         foreach (var child in node.Nodes)
            RemoveNodeWithChildrenFromMap(child);
      }

      internal static DBExplorerTreeNode FindNodeByItem(IWorkareaItem item)
      {
         DBExplorerTreeNode node;
         // Returns null for an item with no registered node.
         return gWorkareaItemToTreeNodeMap.TryGetValue(item, out node) ? node : null;
      }

      // Recalculates caption and icon (image) for the node (using workarea item).
      internal void UpdateCaptionAndIcon()
      {
         Image = BitmapConvertor.ToAvaloniaBitmap(WorkareaItem.Glyph);
         Caption = WorkareaItem.GetDisplayName();
         UpdateColorTheme();
      }

      internal void UpdateAllNodesColorTheme()
      {
         // Walks the static map, so it reaches every registered node in every tree, but not the
         // root, which is never registered.
         foreach (var item in gWorkareaItemToTreeNodeMap)
         {
            item.Value.UpdateColorTheme();
         }
      }

      private void UpdateColorTheme()
      {
         // The null-conditional covers the root's missing item; an item's own color always wins
         // over the theme.
         if (WorkareaItem?.Color.HasValue == true)
            Color = WorkareaItem.Color.Value.ToSolidBrush();
         else
         {
            Color = ThemeManager.VisualTheme switch
            {
               AvaloniaVisualTheme.Light => Brushes.Black,
               AvaloniaVisualTheme.Dark => Brushes.LightGray,
               _ => throw new NotImplementedException(),
            };
         }
      }

      private static IDictionary<IWorkareaItem, DBExplorerTreeNode> gWorkareaItemToTreeNodeMap
         = new Dictionary<IWorkareaItem, DBExplorerTreeNode>();

      private readonly ObservableCollection<DBExplorerTreeNode> mNodes;

      // Data binding.
      private string mCaption;
      private IImage mImage;
      private IBrush mColor;
      private bool mIsSelected;
      private bool mIsExpanded;
   }
}
