/*
 * Declares the import wizard's file type choices, its page values and the callbacks for a
 * file-type change and a file-to-table column pairing.
 */
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

namespace NoSQLManager.Cassandra.Views
{
	public delegate void ImportFileViewFileTypeChangedDelegate();
	public enum ImportFileViewFileType : int
	{
		Json,
		Csv,
		Excel
	}

	public enum ImportFileViewPage
	{
		FileType,
		FileOptions,
		CollectionOptions,
		ImportOptions,
		Log
	}

	public delegate void ImportFileViewColumnChangedEvent(string fileColumnName, string tableColumn);
}
