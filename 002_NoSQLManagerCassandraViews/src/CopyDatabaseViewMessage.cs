/*
 * Carries one line of feedback for the copy view. Each static factory starts from the private
 * constructor, which sets every string property to empty. It then fills only the fields of its
 * kind and raises at most one flag: IsError, IsImportant, IsState or IsProgress, with none set for
 * a plain message. Setters are private, so a message cannot be changed from outside the class once
 * built.
 */
namespace NoSQLManager.Cassandra.Views
{
	public class CopyDatabaseViewMessage
	{
		public static CopyDatabaseViewMessage CreateMessage(string message)
		{
			return new CopyDatabaseViewMessage { Message = message };
		}

		public static CopyDatabaseViewMessage CreateError(string message)
		{
			return new CopyDatabaseViewMessage { Message = message, IsError = true };
		}

		public static CopyDatabaseViewMessage CreateImportantMessage(string message)
		{
			return new CopyDatabaseViewMessage { Message = message, IsImportant = true };
		}

		public static CopyDatabaseViewMessage CreateState(string keyspaceName, string state)
		{
			return new CopyDatabaseViewMessage { KeyspaceName = keyspaceName, State = state, IsState = true };
		}

		/// <summary>
		/// Example: CreateProgress("ks", 3, 10, status) yields KeyspaceName "ks", ProcessedTables
		/// 3, TablesCount 10 and IsProgress true, while Message and State stay empty.
		/// </summary>
		public static CopyDatabaseViewMessage CreateProgress(string keyspaceName, long processedTables, long tablesCount, string copyDataStatus)
		{
			return new CopyDatabaseViewMessage { KeyspaceName = keyspaceName, ProcessedTables = processedTables, TablesCount = tablesCount, CopyDataStatus = copyDataStatus, IsProgress = true };
		}

		private CopyDatabaseViewMessage( )
		{
			this.KeyspaceName = string.Empty;
			Message = string.Empty;
			this.State = string.Empty;
			this.CopyDataStatus = string.Empty;
		}

		/// <summary>
		/// Unlike the factories, this constructor does not run the private one, so KeyspaceName,
		/// State and CopyDataStatus stay null.
		/// </summary>
		public CopyDatabaseViewMessage(string message, bool isError)
		{
			Message = message;
			IsError = isError;
		}

		public string KeyspaceName { get; private set; }
		public long ProcessedTables { get; private set; }
		public long TablesCount { get; private set; }
		public string CopyDataStatus { get; private set; }
		public bool IsProgress { get; private set; }

		public string Message { get; private set; }
		public bool IsImportant { get; private set; }
		public bool IsError { get; private set; }
		public string State { get; private set; } 
		public bool IsState { get; private set; }
	}
}
