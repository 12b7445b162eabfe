/*
 * Kinds of node the explorer tree can show, separating server and database connection states from
 * folders and objects.
 */
namespace ALRATO.MVP.Views.DBExplorerTree
{
    public enum TreeViewNodeType
    {
        ServerConnected,
        ServerDisconnected,
        ServerFailed,
        DatabasesFolder,
        DatabaseConnected,
        DatabaseDisconnected,
        InvisibleChild,
        TablesFolder,
        Table,
        GridFSFolder,
        GridFS,
        UsersFolder,
        User
    }
}
