/*
 * Pairs a workarea item, which must not be null, with how it changed: new, deleted, modified or
 * children modified.
 */
using System;

namespace ALRATO.MVPCommon.Workarea
{
    public class WorkareaChangedItem
    {
        public WorkareaChangedItem(IWorkareaItem item, WorkareaItemChangeState state)
        {
            if (item == null)
            {
                throw new ArgumentNullException("item");
            }

            Item = item;
            State = state;
        }

        /// <summary>
        /// Both properties are fixed after construction, since their setters are private.
        /// </summary>
        public IWorkareaItem Item { get; private set; }
        public WorkareaItemChangeState State { get; private set; }
    }

    public enum WorkareaItemChangeState
    {
        New,
        Deleted,
        Modified,
        ChildrenModified
    }
}
