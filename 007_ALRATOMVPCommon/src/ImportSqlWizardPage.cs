/*
 * Enumerates the SQL import wizard's pages, from database type to finish.
 */
namespace ALRATO.MVPCommon
{
    public enum ImportSqlWizardPage
    {
        DatabaseType,
        Connection,
        Tables,
        Settings,
        Finish
    }
}
