/*
 * MySQL connection settings exposed as view controls.
 */
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.MVP.Views
{
	/// <summary>
	/// When the view raises OnGetDatabases, the handler returns the database names through the out
	/// parameter.
	/// </summary>
	public delegate void MySqlConnectionViewGetDatabasesDelegate(out System.Collections.Generic.IEnumerable<string> databases);

	public interface IMySqlConnectionView
	{
		IComboEditViewControl Host { get; }
		INumberViewControl Port { get; }
		ITextViewControl User { get; }
		ITextViewControl Password { get; }
		INumberViewControl CommandTimeout { get; }
		IComboEditViewControl Database { get; }

		event MySqlConnectionViewGetDatabasesDelegate OnGetDatabases;
	}
}
