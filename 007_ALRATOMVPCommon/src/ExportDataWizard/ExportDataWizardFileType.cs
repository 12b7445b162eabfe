/*
 * Enumerates four export formats: JSON, XML, CSV and XLSX files.
 */
namespace ALRATO.MVPCommon.ExportDataWizard
{
    public enum ExportDataWizardFileType
    {
        Json,
        Xml,
        Csv,
        Xlsx
    }
}
