/*
 * Holds the observable list of user-type fields that the editor view can display and update.
 */
using NoSQLManager.Cassandra.Views;
using System.Collections.ObjectModel;
using System.Reflection;

namespace Cassandra.AvaloniaUI
{
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class UserTypeEditorDataModel
    {
        public ObservableCollection<UserTypeEditorViewField> Columns { get; } = new ObservableCollection<UserTypeEditorViewField>();
    }
}
