/*
 * Lists option pages; None is 0, the enum's default value.
 */
namespace NoSQLManager.Cassandra.Views
{
	public enum OptionsViewPage : int
	{
		None,
		CQLEditor,
		TableEditor,
		Preferences,
		DataView,
		DBExplorer,
		VisualOptions
	}
}
