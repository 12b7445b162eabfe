/*
 * Declares a dialog for defining a keyspace, with name, replication strategy and durability
 * controls. Per-data-center replica counts are held as a settable list of KeyspaceViewDataCenter
 * values. The DataCentersChanged event carries no arguments, so handlers must read DataCenters
 * back themselves.
 */
using System.Collections.Generic;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

namespace NoSQLManager.Cassandra.Views
{
	public delegate void CreateKeyspaceViewDataCentersChanged();

	public interface ICreateKeyspaceView : IDialogView
	{
		event CreateKeyspaceViewDataCentersChanged DataCentersChanged;

		void SetEditMode(bool value);
		ITextViewControl KeyspaceName { get; }
		ICheckViewControl UseSimpleStrategy { get; }
		INumberViewControl ReplicationFactor { get; }
		ICheckViewControl UseNetworkTopologyStrategy { get; }
		IEnumerable<KeyspaceViewDataCenter> DataCenters { get; set; }
		ICheckViewControl DurableWrites { get; }
		ICheckViewControl UseGraphEngine { get; }
		IButtonViewControl ShowCommand { get; }
	}
}
