/*
 * Declares the trigger dialog, which exposes only a trigger name and a class name.
 */
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

namespace NoSQLManager.Cassandra.Views
{
	public interface ICreateTriggerView : IDialogView
	{
		ITextViewControl TriggerName { get; }
		ITextViewControl ClassName { get; }
	}
}
