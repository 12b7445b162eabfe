/*
 * Declares the file import window: file type and name, per-format options for CSV, JSON and Excel,
 * the destination table, insert mode and error handling. The column mapping is set as
 * ImportFileViewField rows plus the table's column names. ChangeFileColumn updates one mapped row,
 * found by file column name.
 */
using System.Collections.Generic;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;

namespace NoSQLManager.Cassandra.Views
{
	public interface IImportFileView : IWindowView
	{
		event ImportFileViewFileTypeChangedDelegate OnFileTypeChanged;
		event ImportFileViewColumnChangedEvent OnColumnChanged;
		void SelectPage(ImportFileViewPage page);
		void ImportStared();
		/// <summary>
		/// The bool marks important lines; errors go through PrintError instead.
		/// </summary>
		void PrintMessage(string message, bool important);
		void PrintError(string error);
		/// <summary>
		/// The preview is a list of rows, each a list of cell strings.
		/// </summary>
		void SetFilePreview(List<List<string>> preview);
		void SetColumns(List<ImportFileViewField> fields, IEnumerable<string> tableColumns);
		void ChangeFileColumn(string fileColumnName, string dataType, string tableColumn, IEnumerable<string> tableColumns);

		IButtonViewControl ExecuteButton { get; }
		IButtonViewControl AbortButton { get; }
		IButtonViewControl PrevButton { get; }
		IButtonViewControl NextButton { get; }

		ImportFileViewFileType FileType { get; set; }
		
		ITextViewControl FileName { get; }
		
		IComboEditViewControl CsvFieldDelimiter { get; }
		IComboEditViewControl CsvEncoding { get; }
		IComboEditViewControl CsvStringQuote { get; }
		INumberViewControl CsvSkipRows { get; }
		ICheckViewControl CsvFirstRowHasNames { get; }
		ITextViewControl CsvNullValue { get; }
		
		IComboEditViewControl JsonEncoding { get; }
		
		IComboEditViewControl ExcelSheetName { get; }
		INumberViewControl ExcelSkipRows { get; }
		ICheckViewControl ExcelFirstRowHasNames { get; }
		ITextViewControl ExcelNullValue { get; }
		
		IComboEditViewControl DestTableName { get; }
		IButtonViewControl CreateNewTable { get; }
		IComboEditViewControl InsertMode { get; }
		ICheckViewControl AbortImportOnError { get; }
	}
}
