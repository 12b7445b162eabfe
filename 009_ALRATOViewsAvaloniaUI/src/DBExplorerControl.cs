/*
 * Shows workarea items as a tree, tracks which ones are selected and focused, and searches their
 * captions. The TreeView is bound to the children of a hidden root node, so the top-level items
 * are the ones with no parent. Add, remove, update and clear calls each set
 * mTreeStructureChangedDuringUpdate. When that flag is set, EndUpdate rebuilds the search matches
 * and reports the selection. Tree selection changes become OnFocusedItemChanged and
 * OnSelectionChanged, but only while no update is open. Context-menu clicks and double taps raise
 * OnOperation. The find box keeps a list of matching nodes and a current index into it; the Next,
 * Prev and Stop buttons move through that list, and EnableFoundControls refreshes the label and
 * which buttons are enabled.
 */
namespace ALRATO.Views.AvaloniaUI
{
   using System;
   using System.Collections;
   using System.Collections.Generic;
   using Avalonia.Controls;
   using Avalonia.Interactivity;
   using Avalonia.Markup.Xaml;
   using ALRATO.MVP.Views.DBExplorerTree;
   using ALRATO.MVPCommon.Workarea;
   using IWorkareaItem = ALRATO.MVPCommon.Workarea.IWorkareaItem;

   // Criteria for searching text: all found text nodes from top to bottom of tree.
   // Search string (one word) will be found into node caption everywhere.

   // Implementation of DBExplorer: tree control.
   public partial class DBExplorerControl : UserControl, IDBExplorerTreeView
   {
      public DBExplorerControl()
      {
         InitializeComponent();
         // The controls are looked up by the names used in the XAML that InitializeComponent
         // loads, so these lookups must come after it.
         mTree = this.FindControlEx<TreeView>("tree");
         mTreeMenu = this.FindControlEx<ContextMenu>("treeContextMenu");
         mRootNode = new DBExplorerTreeNode();
         // The tree sees the root's children, not the root itself, so the root never appears as a
         // row.
         mTree.ItemsSource = mRootNode.Nodes;
         mOperations = new Hashtable();
         mFoundNodes = new List<DBExplorerTreeNode>();
         mFindBox = this.FindControlEx<TextBox>("edFind");
         mFindInfo = this.FindControlEx<TextBlock>("laFindInfo");
         mFindNext = this.FindControlEx<Button>("bFindNext");
         mFindPrev = this.FindControlEx<Button>("bFindPrev");
         mFindStop = this.FindControlEx<Button>("bFindStop");
         // Every edit in the find box reruns the search and refreshes the find controls.
         mFindBox.SubscribeTextChanged(FindTextChanged);
         // Sets the find controls to match the text in the box when construction ends; with an
         // empty box the counter is hidden and all three buttons are disabled.
         EnableFoundControls();
      }

      public void BeginUpdate()
      {
         // This is a counter, so nested Begin/End pairs are allowed. Events are held back until
         // the outermost EndUpdate brings it back to zero.
         // This resets only on the outermost BeginUpdate, so a change made before an inner Begin
         // is still rebuilt by the outer EndUpdate.
         if (mUpdating++ == 0)
            mTreeStructureChangedDuringUpdate = false;
      }

      public void EndUpdate()
      {
         mUpdating--;
         // The counter is decremented first, so DoSelectionChanged fires only once it reaches
         // zero. For example, with Begin, Begin, End, End, the first End leaves 1 and reports
         // nothing; the second End reaches 0 and raises OnSelectionChanged.
         if (mTreeStructureChangedDuringUpdate)
         {
            // FindNodes() should be after tree update: because it depends from
            // updated items and nodes.
            FindNodes();
            DoSelectionChanged();
         }
         // Runs on every EndUpdate, because FindNodes may have shrunk the match list and reset the
         // index.
         EnableFoundControls();
      }

      public void AddItem(IWorkareaItem item, IWorkareaItem addAfterItem)
      {
         // A parent item that has no registered node yields null here.
         DBExplorerTreeNode parentNode = item.Parent != null ? DBExplorerTreeNode.FindNodeByItem(item.Parent) : mRootNode;
         AddNodeToTree(parentNode, item, addAfterItem);
      }

      private void AddNodeToTree(DBExplorerTreeNode parentNode, IWorkareaItem item, IWorkareaItem addAfterItem)
      {
         // The node constructor registers the item in the shared item-to-node map and throws
         // ArgumentNullException for a null parent.
         var childNode = new DBExplorerTreeNode(item, parentNode);
         if (parentNode != null)
         {
            if (addAfterItem == null)
               parentNode.Add(childNode);
            else
               parentNode.InsertAfter(childNode, addAfterItem);
         }
         else
         {
            mRootNode.Add(childNode);
         }

         // Add nested child items.
         foreach (IWorkareaItem child in item.Children)
            AddNodeToTree(childNode, child, null);

         // Makes the next EndUpdate rebuild the search matches and report the selection.
         mTreeStructureChangedDuringUpdate = true;
      }

      public void RemoveItem(IWorkareaItem item)
      {
         DBExplorerTreeNode childNode = DBExplorerTreeNode.FindNodeByItem(item);
         // Detaches the node from its parent's list and unregisters it and every descendant, so
         // FindNodeByItem then returns null for all of them.
         childNode.Remove();
         mTreeStructureChangedDuringUpdate = true;
      }

      public void Clear()
      {
         mRootNode.ClearNodes();
         mTreeStructureChangedDuringUpdate = true;
      }

      public void ClearSelection()
      {
         // A copy, since clearing a node removes it from SelectedItems.
         var selected = new ArrayList(mTree.SelectedItems);
         DBExplorerTreeNode focusedItem = GetFocusedNode();
         foreach (DBExplorerTreeNode item in selected)
         {
            // Keeps the focused node, which is the last selected entry, so focus does not move.
            if (item != focusedItem)
               item.IsSelected = false;
         }
      }

      public void CollapseItem(IWorkareaItem item)
      {
         DBExplorerTreeNode node = DBExplorerTreeNode.FindNodeByItem(item);
         node.IsExpanded = false;
      }

      public void ExpandItem(IWorkareaItem item)
      {
         // Expands all items from root item to this item.
         while (item != null)
         {
            // Walks up the Parent chain and expands every node on it, the item itself included.
            // For an item C under B under A, the nodes for C, B and A are expanded.
            DBExplorerTreeNode node = DBExplorerTreeNode.FindNodeByItem(item);
            node.IsExpanded = true;
            item = item.Parent;
         }
      }

      public void FocusItem(IWorkareaItem item)
      {
         // This should change focused node, when item == null.
         DBExplorerTreeNode node = item != null ? DBExplorerTreeNode.FindNodeByItem(item) : null;
         if (node != GetFocusedNode()) // Do not set focused node twice.
         {
            // A null item sets SelectedItem to null and so clears the tree selection.
            mTree.SelectedItem = node;
         }

         // Expands only the ancestors, so the selected node is visible without being expanded
         // itself.
         if (item != null && item.Parent != null)
            ExpandItem(item.Parent);
      }

      public void SetPopupCommands(MenuCommandList commands)
      {
         // The whole menu is replaced inside one BeginInit/EndInit pair; finally makes sure
         // EndInit still runs if building the items throws.
         mTreeMenu.BeginInit();

         try
         {
            mTreeMenu.ItemsSource = GetMenuItems(commands);
         }
         finally
         {
            mTreeMenu.EndInit();
         }
      }

      public void UpdateItem(IWorkareaItem item)
      {
         DBExplorerTreeNode node = DBExplorerTreeNode.FindNodeByItem(item);
         UpdateNode(node, item);
         // A node is shown expanded only when the item asks for it and the node has children; an
         // empty node stays collapsed.
         node.IsExpanded = item.Expanded && node.Nodes.Count > 0;

         // A caption change can change which nodes match the search, so this counts as a
         // structural change.
         mTreeStructureChangedDuringUpdate = true;
      }

      private void UpdateNode(DBExplorerTreeNode node, IWorkareaItem item)
      {
         node.UpdateCaptionAndIcon();
      }

      public void UpdateItemChildren(IWorkareaItem item)
      {
         DBExplorerTreeNode node = DBExplorerTreeNode.FindNodeByItem(item);
         // Old descendants are removed from the map before the rebuild. Re-adding the same items
         // would otherwise hit the map's Add with duplicate keys, which throws.
         node.ClearNodes();

         // Add nested child items.
         foreach (IWorkareaItem child in item.Children)
            AddNodeToTree(node, child, null);

         mTreeStructureChangedDuringUpdate = true;
      }

      private void InitializeComponent()
      {
         AvaloniaXamlLoader.Load(this);
      }

      private void Tree_SelectionChanged(object sender, SelectionChangedEventArgs e)
      {
         // Suppressed during updates. EndUpdate reports the selection afterwards but does not
         // raise OnFocusedItemChanged.
         if (mUpdating == 0 && OnFocusedItemChanged != null)
         {
            // Get focused node.
            DBExplorerTreeNode item = GetFocusedNode();
            IWorkareaItem foundItem = item == null ? null : FindItemByNode(item);
            OnFocusedItemChanged(foundItem);
            DoSelectionChanged();
         }
      }

      private DBExplorerTreeNode GetFocusedNode()
      {
         // The focused node is taken as the last entry of SelectedItems, or null when nothing is
         // selected.
         return mTree.SelectedItems.Count == 0 ? null : (DBExplorerTreeNode)mTree.SelectedItems[mTree.SelectedItems.Count - 1];
      }

      private void Tree_DoubleTapped(object sender, Avalonia.Input.TappedEventArgs e)
      {
         DBExplorerTreeNode item = GetFocusedNode();
         if (item != null)
         {
            IWorkareaItem foundItem = FindItemByNode(item);
            // Runs the item's Default command, if it has one, through OnOperation.
            if (foundItem != null && foundItem.Default != null)
               OnOperation(foundItem.Default);
         }
      }

      private void DoSelectionChanged()
      {
         if (mUpdating == 0 && OnSelectionChanged != null)
         {
            // One entry per selected node, in the order of SelectedItems.
            var items = new List<IWorkareaItem>();
            foreach (DBExplorerTreeNode item in mTree.SelectedItems)
            {
               IWorkareaItem foundItem = FindItemByNode(item);
               items.Add(foundItem);
            }

            OnSelectionChanged(items.ToArray());
         }
      }

      private static IWorkareaItem FindItemByNode(DBExplorerTreeNode item)
      {
         return item.WorkareaItem;
      }

      internal void ApplyVisualTheme()
      {
         mRootNode.UpdateAllNodesColorTheme();
      }

      private List<object> GetMenuItems(MenuCommandList commands)
      {
         var items = new List<object>();
         foreach (MenuCommand command in commands)
         {
            // A separator goes before a BeginGroup command only if something is already in this
            // list. For [A, B(BeginGroup)] the menu is A, separator, B; a BeginGroup flag on the
            // first command adds nothing.
            if (command.BeginGroup && items.Count != 0)
               items.Add(new Separator() { Classes = { "menu" } });
            var menuItem = new MenuItem() { Header = command.Caption, Tag = command, Icon = command.Glyph.ToAvaloniaImage() };
            // Groups recurse into submenus and get no click handler. Leaf items carry their
            // command in Tag so that MenuItemClick can read it back.
            if (command.IsGroup)
               menuItem.ItemsSource = GetMenuItems(command.Children);
            else
               menuItem.Click += MenuItemClick;
            items.Add(menuItem);
         }
         return items;
      }

      private void MenuItemClick(object sender, RoutedEventArgs e)
      {
         // Call the event handler.
         var command = (MenuCommand)(sender as MenuItem).Tag;
         OnOperation?.Invoke(command);
      }

      public void Find()
      {
         // Focuses the box instead of moving when there is no text, no match, or the current match
         // is already the last one. With 3 matches at index 2, 3 - 1 == 2, so the box is focused.
         if (SearchText == string.Empty || mFoundNodes.Count == 0 || mFoundNodes.Count - 1 == mFoundNodeIndex)
         {
            // Focus in the textbox and select all, so a new text can be entered.
            mFindBox.Focus();
            mFindBox.SelectAll();
         }
         else
         {
            // Goto next node.
            GotoNextFound();
         }
      }

      private void FindNodes()
      {
         // Create list of nodes that match with search string.
         mFoundNodes.Clear();
         if (SearchText != string.Empty)
         {
            // ForEachNode visits nodes depth-first, parent before children, so matches are listed
            // top to bottom.
            ForEachNode(node =>
            {
               if (IsNodeMatched(node))
                  mFoundNodes.Add(node);
            });
         }

         // Set index to start.
         if (mFoundNodeIndex >= mFoundNodes.Count)
            mFoundNodeIndex = 0;
      }

      private bool IsNodeMatched(DBExplorerTreeNode node)
      {
         // Both sides are lowered with the invariant culture, so "Tab" matches "customer_table".
         return node.Caption.ToLowerInvariant().Contains(SearchText.ToLowerInvariant());
      }

      private void EnableFoundControls()
      {
         bool find = SearchText != string.Empty;
         mFindInfo.IsVisible = find;
         // The index is shown one-based; index 0 of 5 matches reads "1 of 5".
         mFindInfo.Text = mFoundNodes.Count == 0 ? "0 of 0" : $"{mFoundNodeIndex + 1} of {mFoundNodes.Count}";
         // Next is enabled only while a later match exists, and Prev only while the index is above
         // 0; there is no wrap-around.
         mFindNext.IsEnabled = find && mFoundNodeIndex + 1 < mFoundNodes.Count;
         mFindPrev.IsEnabled = find && mFoundNodeIndex > 0;
         mFindStop.IsEnabled = find;
      }

      private void FindTextChanged(TextBox sender, string value)
      {
         // The index is reset before FindNodes, so a new search always starts at its first match.
         mFoundNodeIndex = 0;
         FindNodes();

         // Focus the first node.
         if (mFoundNodes.Count != 0)
            FocusFoundNode();

         EnableFoundControls();
      }

      private void FindNext_Click(object sender, RoutedEventArgs e)
      {
         GotoNextFound();
      }

      private void GotoNextFound()
      {
         // At the last match nothing happens.
         if (mFoundNodeIndex + 1 < mFoundNodes.Count)
         {
            mFoundNodeIndex++;
            FocusFoundNode();
            EnableFoundControls();
         }
      }

      private void FindPrev_Click(object sender, RoutedEventArgs e)
      {
         // Relies on Prev being enabled only while the index is above 0, as set by
         // EnableFoundControls.
         mFoundNodeIndex--;
         FocusFoundNode();
         EnableFoundControls();
      }

      private void FindStop_Click(object sender, RoutedEventArgs e)
      {
         mFoundNodes.Clear();
         mFoundNodeIndex = 0;
         mFindBox.Text = string.Empty;
         EnableFoundControls();
      }

      private void FocusFoundNode()
      {
         // Select node.
         DBExplorerTreeNode item = mFoundNodes[mFoundNodeIndex];
         // Replaces the tree selection with this single node.
         mTree.SelectedItem = item;
      }

      private void ForEachNode(Action<DBExplorerTreeNode> action)
      {
         ForEachNode(mRootNode, action);
      }

      private void ForEachNode(DBExplorerTreeNode node, Action<DBExplorerTreeNode> action)
      {
         // The hidden root has no item and an empty caption, so it is skipped and only real rows
         // are visited.
         if (node != mRootNode)
            action(node);

         foreach (DBExplorerTreeNode child in node.Nodes)
            ForEachNode(child, action);
      }

      /// <summary>
      /// A null Text is read as empty, so the string.Empty comparisons above hold.
      /// </summary>
      private string SearchText => mFindBox.Text ?? string.Empty;

      // Data
      private readonly TreeView mTree;
      private readonly ContextMenu mTreeMenu;
      /// <summary>
      /// The hidden parent of all top-level nodes; it has no workarea item.
      /// </summary>
      private readonly DBExplorerTreeNode mRootNode;
      private readonly TextBox mFindBox;
      private readonly TextBlock mFindInfo;
      private readonly Button mFindNext;
      private readonly Button mFindPrev;
      private readonly Button mFindStop;
      private readonly List<DBExplorerTreeNode> mFoundNodes;
      /// <summary>
      /// Position in mFoundNodes of the current match; it stays 0 when the list is empty.
      /// </summary>
      private int mFoundNodeIndex;
      private readonly Hashtable mOperations;
      /// <summary>
      /// Depth of nested BeginUpdate calls; 0 means no update is open.
      /// </summary>
      private int mUpdating;
      // When tree need to find nodes, but nodes are not changed.
      private bool mTreeStructureChangedDuringUpdate;

      // MVP events.
      public event DBExplorerTreeViewFocusChangeDelegate OnFocusedItemChanged;
      /// <summary>
      /// Raised by context-menu clicks and by double-tapping a node whose item has a Default
      /// command.
      /// </summary>
      public event DBExplorerTreeViewOperationDelegate OnOperation;
      public event DBExplorerTreeViewSelectionChangedDelegate OnSelectionChanged;
   }
}
