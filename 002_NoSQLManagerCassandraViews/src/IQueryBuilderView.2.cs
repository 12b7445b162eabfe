/*
 * Declares the query builder's page identifiers and a parameterless page-change callback.
 */
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;

namespace NoSQLManager.Cassandra.Views
{
	public delegate void QueryBuilderViewPageChanged();
	public enum QueryBuilderViewPage : int
	{
		QueryBuilder,
		Cql,
		Result
	}
}
