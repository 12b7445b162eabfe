/*
 * View contract for the data export wizard. The presenter moves between pages with SelectPage,
 * writes log, error and important messages, and reads format options from separate control groups
 * for XML, JSON, CSV and XLSX. Field discovery is bracketed by StartFieldsDiscovering and
 * FinishFieldsDiscovering, and discovered and selected field names are then passed in as lists.
 * The user's field choices come back through OnFieldSelected and OnFieldUnselected, and other
 * changes through OnChanged with an event type.
 */
using System.Collections.Generic;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVPCommon.ExportDataWizard;

namespace ALRATO.MVP.Views
{
	public delegate void ExportDataWizardViewChanged(ExportDataWizardViewEventType eventType);

	/// <summary>
	/// Tells an OnChanged handler what changed; FileTypeChanged is its only member.
	/// </summary>
	public enum ExportDataWizardViewEventType
	{
		FileTypeChanged,
	}

	public delegate void ExportDataWizardViewFieldSelectedDelegate(string fieldName);
	public delegate void ExportDataWizardViewFieldUnselectedDelegate(string fieldName);

	public interface IExportDataWizardView
	{
		void ShowView();
		void CloseView();

		/// <summary>
		/// Passed as a plain flag.
		/// </summary>
		void SetCustomFieldsSupported(bool isCustomFieldsSupported);

		void SelectPage(ExportDataWizardPage page);
		void WriteErrorMessage(string message);
		void WriteLogMessage(string message, bool isImportant);
		void WriteImportantMessage(string message);

		void StartFieldsDiscovering();
		void FinishFieldsDiscovering();
		void SetDiscoveredFields(IEnumerable<string> names);
		void SetSelectedFields(IEnumerable<string> names);
		void AddField(string fieldName);
		/// <summary>
		/// Readable and writable, so the presenter can both set and query the chosen export format.
		/// </summary>
		ExportDataWizardFileType FileType { get; set; }

		#region Controls

		IButtonViewControl NextControl { get; }
		IButtonViewControl PrevControl { get; }
		IButtonViewControl FinishControl { get; }
		IButtonViewControl CancelControl { get; }
		/// <summary>
		/// Text control with an extra button; its OnClick passes the index of the button pressed.
		/// </summary>
		IButtonEditViewControl FileNameControl { get; }
		ICheckViewControl DeleteExistedFileControl { get; }

		ICheckViewControl XmlUseIndentsControl { get; }
		IComboEditViewControl XmlEncodingControl { get; }
		IComboEditViewControl XmlUuidEncoding { get; }
		IComboEditViewControl XmlTimeFormat { get; }

		ICheckViewControl JsonUseIndentsControl { get; }
		IComboEditViewControl JsonEncodingControl { get; }
		IComboEditViewControl JsonUuidEncoding { get; }
		IComboEditViewControl JsonTimeFormat { get; }
		ICheckViewControl JsonStrictModeControl { get; }
		ICheckViewControl JsonArrayModeControl { get; }

		IComboEditViewControl CsvEncodingControl { get; }
		IComboEditViewControl CsvFieldDelimControl { get; }
		IComboEditViewControl CsvRowDelimControl { get; }
		ICheckViewControl CsvExportFieldNamesControl { get; }
		IComboEditViewControl CsvUuidEncoding { get; }
		IComboEditViewControl CsvTimeFormat { get; }
				ICheckViewControl CsvUseObjectIDFormat { get; }
		ICheckViewControl CsvUseISODateFormat { get; }
		ICheckViewControl CsvUseTimestampFormat { get; }


		ICheckViewControl XlsxExportFieldNamesControl { get; }
		IComboEditViewControl XlsxUuidEncoding { get; }
		IComboEditViewControl XlsxTimeFormat { get; }

		ITextViewControl FieldEdit { get; }
		IButtonViewControl AddFieldControl { get; }
		#endregion

		event ExportDataWizardViewChanged OnChanged;
		event ExportDataWizardViewFieldSelectedDelegate OnFieldSelected;
		event ExportDataWizardViewFieldUnselectedDelegate OnFieldUnselected;
	}
}
