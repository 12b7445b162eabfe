/*
 * Carries one line of feedback for the export view, on the same pattern as
 * CopyDatabaseViewMessage. Factories build from the private constructor, which empties the string
 * properties, and set one flag: IsError, IsImportant, IsState or IsProgress, or none for a plain
 * message. Setters are private.
 */
namespace NoSQLManager.Cassandra.Views
{
	public class ExportFileViewMessage
	{
		public static ExportFileViewMessage CreateMessage(string message)
		{
			return new ExportFileViewMessage { Message = message };
		}

		public static ExportFileViewMessage CreateError(string message)
		{
			return new ExportFileViewMessage { Message = message, IsError = true };
		}

		public static ExportFileViewMessage CreateImportantMessage(string message)
		{
			return new ExportFileViewMessage { Message = message, IsImportant = true };
		}

		public static ExportFileViewMessage CreateState(string tableName, string state)
		{
			return new ExportFileViewMessage { TableName = tableName, State = state, IsState = true };
		}

		/// <summary>
		/// The parameters are named for documents but land in ProcessedRows and TotalRows; for
		/// example, CreateProgress("t", 50, 200) gives 50 of 200 rows for table "t".
		/// </summary>
		public static ExportFileViewMessage CreateProgress(string tableName, long processedDocs, long documentsCount)
		{
			return new ExportFileViewMessage { TableName = tableName, ProcessedRows = processedDocs, TotalRows = documentsCount, IsProgress = true };
		}

		private ExportFileViewMessage( )
		{
			this.TableName = string.Empty;
			Message = string.Empty;
			this.State = string.Empty;
		}

		/// <summary>
		/// This constructor skips the private one, leaving TableName and State null.
		/// </summary>
		public ExportFileViewMessage(string message, bool isError)
		{
			Message = message;
			IsError = isError;
		}

		public string TableName { get; private set; }
		public long ProcessedRows { get; private set; }
		public long TotalRows { get; private set; }
		public bool IsProgress { get; private set; }

		public string Message { get; private set; }
		public bool IsImportant { get; private set; }
		public bool IsError { get; private set; }
		public string State { get; private set; } 
		public bool IsState { get; private set; }
	}
}
