/*
 * Defines the user type editor window. Fields are added with a view object and are changed,
 * removed or selected by name. Page and selection changes come back as events, and SetUserTypes
 * passes a collection of user type names to the view.
 */
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;
using System.Collections.Generic;

namespace NoSQLManager.Cassandra.Views
{
	public delegate void UserTypeEditorViewPageChanged();
	/// <summary>
	/// Properties is 0 and CQL is 1.
	/// </summary>
	public enum UserTypeEditorViewPage : int
	{
		Properties,
		CQL
	}
	public delegate void UserTypeEditorViewSelectedFieldChanged(string fieldName);


	public interface IUserTypeEditorView : IWindowView
	{
		void AddField(UserTypeEditorViewField field);
		/// <summary>
		/// The old name is passed so that a renamed field can still be found under its previous
		/// key.
		/// </summary>
		void ChangeField(UserTypeEditorViewField field, string oldName);
		void RemoveField(string fieldName);
		void SetSelectedField(string fieldName);
		void SetUserTypes(ICollection<string> userTypes);

		IEnumerable<UserTypeEditorViewField> Fields { get; set; }

		IButtonViewControl RefreshControl { get; }
		IButtonViewControl ApplyControl { get; }

		IButtonViewControl AddFieldControl { get; }
		IButtonViewControl EditFieldControl { get; }
		IButtonViewControl DeleteFieldControl { get; }

		ITextViewControl UserTypeNameControl { get; }
		ITextViewControl CQLControl { get; }

		UserTypeEditorViewPage ActivePage { get; set; }
		event UserTypeEditorViewPageChanged OnActivePageChanged;
		event UserTypeEditorViewSelectedFieldChanged OnSelectedFieldChanged;
	}
}
