/*
 * Window contract for importing tables from SQL Server or MySQL. The presenter steps through
 * ImportSqlDatabaseViewPage values with SelectPage, fills the available and selected table lists,
 * starts the import with the chosen tables and passes ImportSqlDatabaseViewMessage entries to the
 * log. Table selection, deselection and collection renames come back as events.
 */
using System.Collections.Generic;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;

namespace ALRATO.MVP.Views
{
	public delegate void ImportSqlDatabaseViewTableSelectedDelegate(string table);
	public delegate void ImportSqlDatabaseViewTableUnselectedDelegate(string table);
	/// <summary>
	/// Raised with the source table and the collection name the user gave it.
	/// </summary>
	public delegate void ImportSqlDatabaseViewCollectionRenamedDelegate(string sourceTableName, string newCollectionName);

	public enum ImportSqlDatabaseViewPage
	{
		SourceDatabaseType,
		SqlServerDatabase,
		MySqlDatabase,
		Objects,
		SelectedObjects,
		ImportType,
		Log
	}

	public interface IImportSqlDatabaseView : IWindowView
	{
		void SelectPage(ImportSqlDatabaseViewPage page);
		void SetAvailableTables(IEnumerable<string> tableNames);
		void SetSelectedTables(IEnumerable<string> sourceNames, IEnumerable<string> collectionNames);
		void StartImport(IEnumerable<string> tables);
		void SetMessages(IEnumerable<ImportSqlDatabaseViewMessage> messages);

		IButtonViewControl NextButton { get; }
		IButtonViewControl PrevButton { get; }
		IButtonViewControl ExecuteButton { get; }
		IButtonViewControl AbortButton { get; }

		/// <summary>
		/// Check controls choosing which source database type is used.
		/// </summary>
		ICheckViewControl SqlServerDatabase { get; }
		ICheckViewControl MySqlDatabase { get; }

		/// <summary>
		/// Numeric settings the presenter reads when configuring the import.
		/// </summary>
		INumberViewControl BatchSize { get; }
		INumberViewControl ThreadCount { get; }
		ICheckViewControl ReplaceExistingCollections { get; }
		/// <summary>
		/// Nested connection views whose own controls and events supply the connection details.
		/// </summary>
		ISqlServerConnectionView SqlServerConnection { get; }
		IMySqlConnectionView MySqlConnection { get; }

		void SetTableCaption(string tableCaption);

		event ImportSqlDatabaseViewTableSelectedDelegate OnTableSelected;
		event ImportSqlDatabaseViewTableUnselectedDelegate OnTableUnselected;
		event ImportSqlDatabaseViewCollectionRenamedDelegate OnCollectionRenamed;
	}
}
