/*
 * One log entry for the SQL import view. Each factory method builds one kind of entry: a plain,
 * error or important message, a table state, or a progress count. It sets only that kind's fields
 * and flag, and properties can be set only inside the class.
 */
namespace ALRATO.MVP.Views
{
	public class ImportSqlDatabaseViewMessage
	{
		public static ImportSqlDatabaseViewMessage CreateMessage(string message) => new ImportSqlDatabaseViewMessage() {Message = message};
		public static ImportSqlDatabaseViewMessage CreateError(string message) => new ImportSqlDatabaseViewMessage() {Message = message, IsError = true};
		public static ImportSqlDatabaseViewMessage CreateImportantMessage(string message) => new ImportSqlDatabaseViewMessage() { Message = message, IsImportant = true };
		public static ImportSqlDatabaseViewMessage CreateState(string tableName, string state) => new ImportSqlDatabaseViewMessage() { TableName = tableName, State = state, IsState = true };
		/// <summary>
		/// Example: CreateProgress("orders", 500, 2000) gives IsProgress true with 500 of 2000
		/// documents processed and an empty Message.
		/// </summary>
		public static ImportSqlDatabaseViewMessage CreateProgress(string tableName, long processedDocs, long documentsCount) => new ImportSqlDatabaseViewMessage() {
			TableName = tableName,
			ProcessedDocs = processedDocs,
			DocumentsCount = documentsCount,
			IsProgress = true
		};

		/// <summary>
		/// Fields that a factory does not set read as empty strings, not null.
		/// </summary>
		private ImportSqlDatabaseViewMessage()
		{
			TableName = string.Empty;
			Message = string.Empty;
			State = string.Empty;
		}

		/// <summary>
		/// This constructor does not chain to the private one, so TableName and State stay null
		/// here.
		/// </summary>
		public ImportSqlDatabaseViewMessage(string message, bool isError)
		{
			Message = message;
			IsError = isError;
		}


		public string TableName { get; private set; }

		public long ProcessedDocs { get; private set; }

		public long DocumentsCount { get; private set; }

		public bool IsProgress { get; private set; }

		public string Message { get; private set; }

		public bool IsImportant { get; private set; }

		public bool IsError { get; private set; }

		public string State { get; private set; }

		public bool IsState { get; private set; }
	}
}
