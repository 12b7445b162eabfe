/*
 * Pairs a data center name with its replica count; both are set once by the constructor, with no
 * checks.
 */
namespace NoSQLManager.Cassandra.Views
{
	public class KeyspaceViewDataCenter
	{
		public KeyspaceViewDataCenter(string name, int replicaCount)
		{
			Name = name;
			ReplicaCount = replicaCount;
		}

		public string Name { get; private set; }
		public int ReplicaCount { get; private set; }
	}
}
