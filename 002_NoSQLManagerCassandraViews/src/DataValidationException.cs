/*
 * Defines the exception raised by TableEditorViewOption's Value setter when its change handler
 * throws; the constructors only pass their arguments to Exception, and the protected one supports
 * serialization.
 */
using System;
using System.Runtime.Serialization;

namespace NoSQLManager.Cassandra.Views
{
	[Serializable]
	public class DataValidationException : Exception
	{
		public DataValidationException()
		{
		}

		public DataValidationException(string message) : base(message)
		{
		}

		public DataValidationException(string message, Exception innerException) : base(message, innerException)
		{
		}

		protected DataValidationException(SerializationInfo info, StreamingContext context) : base(info, context)
		{
		}
	}
}
