/*
 * Declares the export window. It reports table selection by name, is moved between pages with
 * SelectPage, receives the tables to list along with the chosen ones, and takes progress as
 * ExportFileViewMessage items. Its controls cover four output formats, each with its own options,
 * plus the output folder, file name and overwrite choice.
 */
using System.Collections.Generic;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;

namespace NoSQLManager.Cassandra.Views
{
	public delegate void ExportFileViewTableSelectedDelegate(string table);
	public delegate void ExportFileViewTableUnselectedDelegate(string table);
	/// <summary>
	/// Members take the implicit values 0 to 3 in declared order, so reordering them renumbers the
	/// pages.
	/// </summary>
	public enum ExportFileViewPage
	{
		Tables1,
		ExportType2,
		ExportOptions3,
		Log4,
	}

	public interface IExportFileView : IWindowView
	{ 
		event ExportFileViewTableSelectedDelegate OnTableSelected;
		event ExportFileViewTableUnselectedDelegate OnTableUnselected;
		void SelectPage(ExportFileViewPage page);
		void SetTables(IEnumerable<string> availableTables, IEnumerable<string> selectedTables);
		void StartImport(IEnumerable<string> tables);
		void SetMessages(IEnumerable<ExportFileViewMessage> messages);

		IButtonViewControl NextButton { get; }
		IButtonViewControl PrevButton { get; }
		IButtonViewControl ExecuteButton { get; }
		IButtonViewControl AbortButton { get; }

		/// <summary>
		/// Four separate check controls choose the format; nothing in this interface makes them
		/// mutually exclusive.
		/// </summary>
		ICheckViewControl CsvExport { get; } 
		ICheckViewControl JsonExport { get; } 
		ICheckViewControl XmlExport { get; } 
		ICheckViewControl ExcelExport { get; } 
		IComboEditViewControl CsvFieldDelimiter { get; } 
		IComboEditViewControl CsvLineDelimiter { get; } 
		IComboEditViewControl CsvQuoteChar { get; } 
		ICheckViewControl CsvExportFieldNames { get; } 
		IComboEditViewControl CsvFileEncoding { get; } 
		ICheckViewControl JsonPrettyFormat { get; } 
		IComboEditViewControl JsonFileEncoding { get; } 
		ICheckViewControl JsonWriteAsArray { get; } 
		ICheckViewControl XmlUseIndents { get; } 
		IComboEditViewControl XmlFileEncoding { get; }
		ICheckViewControl ExcelExportFieldNames { get; }
		ITextViewControl ExcelSheetName { get; }
		ITextViewControl OutputFolder { get; }
		ITextViewControl OutputFile { get; }
		ICheckViewControl OverwriteExistedFiles { get; }
	}
}
