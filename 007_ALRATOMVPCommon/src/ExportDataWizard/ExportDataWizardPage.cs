/*
 * Enumerates the export wizard's pages, from choosing a type to finishing.
 */
namespace ALRATO.MVPCommon.ExportDataWizard
{
    public enum ExportDataWizardPage
    {
        ExportType,
        JsonSettning,
        XmlSettings,
        CsvSettings,
        XlsxSettings,
        Fields,
        Finish
    }
}
