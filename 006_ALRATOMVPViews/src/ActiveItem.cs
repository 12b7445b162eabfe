/*
 * Base class for bindable objects: SetAndNotify stores a new value into a backing field and raises
 * PropertyChanged with the calling property's name, unless LockChanges is set.
 */
using System;
using System.ComponentModel;
using System.Reflection;
using System.Runtime.CompilerServices;

namespace ALRATO.MVP.Views
{
	[Obfuscation(Exclude = true, ApplyToMembers = true)]
	public class ActiveItem : INotifyPropertyChanged
	{
		public void SetAndNotify<T>(ref T field, T value, [CallerMemberName] string propertyName = null)
		{
			if (field == null && value == null)
				return;
			// A null/non-null mismatch counts as a change before Equals is called; for example,
			// setting 5 over 5 stores nothing and raises nothing.
			if ((field == null) != (value == null) || !field.Equals(value))
			{
				field = value;
				// notificamos el cambio
				if (!LockChanges)
					this.PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(propertyName));
			}
		}

		#region INotifyPropertyChanged Members

		public event PropertyChangedEventHandler PropertyChanged;

		public bool LockChanges { get; set; }

		#endregion
	}
}
