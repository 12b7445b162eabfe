/*
 * Contract for the database explorer tree: the presenter adds, removes, updates, expands,
 * collapses and focuses IWorkareaItem nodes and sets popup MenuCommands, and the view reports
 * focus changes, chosen operations and selection changes through its events.
 */
using ALRATO.MVPCommon.Workarea;

namespace ALRATO.MVP.Views.DBExplorerTree
{
	public enum DBExplorerTreeViewEventType
	{
		FocusedItemChanged,
		ExpandDatabase,
		ObjectDblClick
	}

	public delegate void DBExplorerTreeViewFocusChangeDelegate(IWorkareaItem focusedItem);
	public delegate void DBExplorerTreeViewOperationDelegate(MenuCommand operation);
	public delegate void DBExplorerTreeViewSelectionChangedDelegate(IWorkareaItem[] selectedItems);

	public interface IDBExplorerTreeView
	{
		/// <summary>
		/// Pairs with EndUpdate to bracket a batch of item changes.
		/// </summary>
		void BeginUpdate();

		void EndUpdate();

		void Clear();
		/// <summary>
		/// addAfterItem gives the existing item the new one is placed after.
		/// </summary>
		void AddItem(IWorkareaItem item, IWorkareaItem addAfterItem);
		void RemoveItem(IWorkareaItem item);
		void UpdateItem(IWorkareaItem item);
		void UpdateItemChildren(IWorkareaItem item);
		void ExpandItem(IWorkareaItem item);
		void CollapseItem(IWorkareaItem item);
		void FocusItem(IWorkareaItem item);
		void ClearSelection();

		void SetPopupCommands(MenuCommandList commands);

		event DBExplorerTreeViewFocusChangeDelegate OnFocusedItemChanged;
		event DBExplorerTreeViewOperationDelegate OnOperation;
		event DBExplorerTreeViewSelectionChangedDelegate OnSelectionChanged;
	}
}
