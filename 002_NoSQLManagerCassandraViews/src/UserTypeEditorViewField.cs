/*
 * Holds one field of a user type editor, a name and a data type. The constructor null-checks both
 * and writes them directly, and the setters go through SetAndNotify.
 */
using System;
using System.Reflection;

namespace NoSQLManager.Cassandra.Views
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class UserTypeEditorViewField : ALRATO.MVP.Views.ActiveItem
	{
		private string mName;
		private string mDataType;

		public UserTypeEditorViewField(string name, string dataType)
		{
			this.mName = name ?? throw new ArgumentNullException(nameof(name));
			this.mDataType = dataType ?? throw new ArgumentNullException(nameof(dataType));
		}

		/// <summary>
		/// Copies both values onto otherColumn through its setters; a null otherColumn throws
		/// NullReferenceException.
		/// </summary>
		public void AcceptTo(UserTypeEditorViewField otherColumn)
		{
			otherColumn.Name = this.Name;
			otherColumn.DataType = this.DataType;
		}

		public string Name
		{
			get => mName;
			set => this.SetAndNotify(ref mName, value);
		}

		public string DataType
		{
			get => mDataType;
			set => this.SetAndNotify(ref mDataType, value);
		}
	}
}
