/*
 * Declares the contract for a copy-keyspaces window. The view reports keyspace selection and
 * deselection by name through two events, and takes page, keyspace list and message updates
 * through its methods. Its buttons and options are exposed as control objects for the code that
 * drives it.
 */
using System.Collections.Generic;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;

namespace NoSQLManager.Cassandra.Views
{
	public delegate void CopyDatabaseViewKeyspaceSelectedEvent(string keyspaceName);
	public delegate void CopyDatabaseViewKeyspaceUnselectedEvent(string keyspaceName);
	/// <summary>
	/// Members take the implicit values 0, 1 and 2 in declared order, so inserting or reordering
	/// members renumbers them.
	/// </summary>
	public enum CopyDatabaseViewPage
	{
		Keyspaces1,
		Destination2,
		Log3,
	}

	public interface ICopyDatabaseView : IWindowView
	{ 
		event CopyDatabaseViewKeyspaceSelectedEvent OnKeyspaceSelected;
		event CopyDatabaseViewKeyspaceUnselectedEvent OnKeyspaceUnselected;
		void SelectPage(CopyDatabaseViewPage page);
		void SetKeyspaces(IEnumerable<string> availableKeyspaces, IEnumerable<string> selectedKeyspaces);
		void StartCopy(IEnumerable<string> keyspaces);
		/// <summary>
		/// Items are CopyDatabaseViewMessage values, whose flags tell plain, error, important,
		/// state and progress entries apart.
		/// </summary>
		void SetMessages(IEnumerable<CopyDatabaseViewMessage> messages);
		IButtonViewControl NextButton { get; }
		IButtonViewControl PrevButton { get; }
		IButtonViewControl ExecuteButton { get; }
		IButtonViewControl AbortButton { get; }
		IComboEditViewControl DestinationServer { get; }
		ICheckViewControl DropExistedKeyspaces { get; }
		IComboEditViewControl ThreadCount { get; }
	}
}
