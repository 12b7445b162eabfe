/*
 * Defines the base for item property sets that carry a Name. Subclasses may extend IsEqual and
 * AssignFrom, and sorting compares names using the current culture.
 */
using System;

namespace ALRATO.MVPCommon.Workarea
{
    public abstract class WorkareaItemPropertiesBase : IComparable<WorkareaItemPropertiesBase>
    {
        protected WorkareaItemPropertiesBase()
        {
            Name = string.Empty;
        }

        protected WorkareaItemPropertiesBase(string name)
        {
            Name = name;
        }

        protected WorkareaItemPropertiesBase(WorkareaItemPropertiesBase other)
        {
            Name = other.Name;
        }

        /// <summary>
        /// Compares only Name, using ordinal string equality; a null other throws.
        /// </summary>
        public virtual bool IsEqual(WorkareaItemPropertiesBase other)
        {
            return Name == other.Name;
        }

        public virtual void AssignFrom(WorkareaItemPropertiesBase other)
        {
            Name = other.Name;
        }

        #region IComparable<WorkareaItemPropertiesBase> members

        public int CompareTo(WorkareaItemPropertiesBase other)
        {
            return string.Compare(Name, other.Name, StringComparison.CurrentCulture);
        }

        /// <summary>
        /// Casts obj directly, so an object of another type throws InvalidCastException rather than
        /// being ordered.
        /// </summary>
        public int CompareTo(object obj)
        {
            return CompareTo((WorkareaItemPropertiesBase)obj);
        }

        #endregion

        public string Name { get; set; }
    }
}
