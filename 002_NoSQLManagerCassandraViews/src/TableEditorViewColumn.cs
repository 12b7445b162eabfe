/*
 * Holds one editable column row of a table editor: name, data type, and static, partition key and
 * clustering key flags. Each setter passes through the ActiveItem base's SetAndNotify.
 */
using System;
using System.Reflection;

namespace NoSQLManager.Cassandra.Views
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class TableEditorViewColumn : ALRATO.MVP.Views.ActiveItem
	{
		private bool mIsClusteringKey;
		private bool mIsPartitionKey;
		private string mName;
		private string mDataType;
		private bool mIsStatic;

		/// <summary>
		/// The constructor writes the fields directly, so no SetAndNotify call happens during
		/// construction; name and dataType must not be null, though the setters accept null later.
		/// </summary>
		public TableEditorViewColumn(string name, string dataType, bool isStatic, bool isPartitionKey, bool isClusteringKey)
		{
			this.mName = name ?? throw new ArgumentNullException(nameof(name));
			this.mDataType = dataType ?? throw new ArgumentNullException(nameof(dataType));
			this.mIsStatic = isStatic;
			this.mIsClusteringKey = isClusteringKey;
			this.mIsPartitionKey = isPartitionKey;
		}

		/// <summary>
		/// Copies all five values onto destColumn through its setters, so each assignment goes
		/// through the destination's SetAndNotify; a null destColumn throws NullReferenceException.
		/// </summary>
		public void AcceptTo(TableEditorViewColumn destColumn)
		{
			destColumn.Name = this.Name;
			destColumn.DataType = this.DataType;
			destColumn.IsStatic = this.IsStatic;
			destColumn.IsClusteringKey = this.IsClusteringKey;
			destColumn.IsPartitionKey = this.IsPartitionKey;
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

		public bool IsStatic
		{
			get => mIsStatic;
			set => this.SetAndNotify(ref mIsStatic, value);
		}

		public bool IsClusteringKey
		{
			get => mIsClusteringKey;
			set => this.SetAndNotify(ref mIsClusteringKey, value);
		}

		public bool IsPartitionKey
		{
			get => mIsPartitionKey;
			set => this.SetAndNotify(ref mIsPartitionKey, value);
		}
	}
}
