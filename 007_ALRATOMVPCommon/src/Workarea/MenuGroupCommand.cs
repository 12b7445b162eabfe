/*
 * Defines a command that acts on a set of workarea items of one type. SetItems replaces the set,
 * Items exposes it, and subclasses set the caption through SetCaption.
 */
using System.Linq;

namespace ALRATO.MVPCommon.Workarea
{
    public interface IMenuGroupCommand
    {
        void SetItems(IWorkareaItem[] items);
    }

    public interface IMenuGroupCommand<out T>
        : IMenuGroupCommand where T : class, IWorkareaItem
    {
        T[] Items { get; }
    }

    public abstract class MenuGroupCommand<T>
        : MenuCommand, IMenuGroupCommand<T>
        where T : class, IWorkareaItem
    {
        T[] mItems;
        string mCaption;

        protected MenuGroupCommand(string commandName)
            : base(commandName)
        {
            mItems = new T[0];
        }

        public virtual void SetItems(IWorkareaItem[] items)
        {
            // Casts each item to T, so an item of another type throws InvalidCastException, and a
            // null array throws ArgumentNullException.
            mItems = items.Cast<T>().ToArray();
        }

        protected void SetCaption(string caption)
        {
            mCaption = caption;
        }

        public T[] Items { get { return mItems; } }
        public override string Caption { get { return mCaption; } }
    }
}
