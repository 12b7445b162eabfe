/*
 * SQL Server connection settings exposed as view controls, with separate checks for Windows and
 * SQL Server authentication.
 */
using System.Collections.Generic;
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.MVP.Views
{
	/// <summary>
	/// When the view raises OnGetInstances or OnGetDatabases, the handler supplies server instance
	/// names or database names through the out parameter.
	/// </summary>
	public delegate void SqlServerConnectionViewGetInstancesDelegate(out IEnumerable<string> serverInstances);
	public delegate void SqlServerConnectionViewGetDatabasesDelegate(out IEnumerable<string> databases);

	public interface ISqlServerConnectionView
	{
		IComboEditViewControl Server { get; }
		ICheckViewControl UseWindowsAuthentication { get; }
		ICheckViewControl UseSqlServerAuthentication { get; }
		ITextViewControl User { get; }
		ITextViewControl Password { get; }
		INumberViewControl ConnectionTimeout { get; }
		IComboEditViewControl Database { get; }

		event SqlServerConnectionViewGetInstancesDelegate OnGetInstances;
		event SqlServerConnectionViewGetDatabasesDelegate OnGetDatabases;
	}
}
