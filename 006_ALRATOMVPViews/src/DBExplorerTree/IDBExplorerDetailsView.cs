/*
 * View contract that displays one named item's detail rows.
 */
using System.Collections.Generic;

namespace ALRATO.MVP.Views.DBExplorerTree
{
	public interface IDBExplorerDetailsView
	{
		void SetDetails(string itemName, IEnumerable<DBExplorerDetailsViewItem> details);
	}
}
