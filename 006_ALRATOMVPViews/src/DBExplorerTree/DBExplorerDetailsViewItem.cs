/*
 * Immutable row for IDBExplorerDetailsView.SetDetails, holding a name and value tagged with an
 * item type; the constructor rejects any null argument with ArgumentNullException.
 */
using System;

namespace ALRATO.MVP.Views.DBExplorerTree
{
	public class DBExplorerDetailsViewItem
	{
		public DBExplorerDetailsViewItem(string itemType, string name, string value)
		{
			ItemType = itemType ?? throw new ArgumentNullException(nameof(itemType));
			Name = name ?? throw new ArgumentNullException(nameof(name));
			Value = value ?? throw new ArgumentNullException(nameof(value));
		}

		public string ItemType { get; }

		public string Name { get; }

		public string Value { get; }
	}
}
