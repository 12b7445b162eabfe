/*
 * Declares the CQL editor window. It builds on the script editor base, embeds an IDataEditorView
 * for results, takes table and UDT names, and shows which statement of how many is executing.
 */
using System.Collections.Generic;
using ALRATO.CassanrdraUtils.Data;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.WindowManager;

namespace NoSQLManager.Cassandra.Views
{
	public interface ICQLEditorView : IScriptEditorViewBase, IWindowView
	{
		IDataEditorView DataEditor { get; }
		void SetTableNames(IEnumerable<string> names);
		void SetUdtNames(IEnumerable<string> names);
		void SetExecutionProgress(int executingStatementIndex, int statementsCount);
	}
}
