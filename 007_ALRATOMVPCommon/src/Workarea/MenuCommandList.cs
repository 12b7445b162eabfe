/*
 * Keeps an ordered list of menu commands and searches it by exact name, optionally through nested
 * child lists.
 */
using System.Collections.Generic;

namespace ALRATO.MVPCommon.Workarea
{
    public class MenuCommandList : List<MenuCommand>
    {
        public MenuCommandList()
        {
        }

        public MenuCommandList(params MenuCommand[] commands)
            : base(commands)
        {
        }

        public MenuCommandList(IEnumerable<MenuCommand> other)
            : base(other)
        {
        }

        /// <summary>
        /// Checks this level first, then searches each command's subtree depth-first in list order,
        /// returning the first match or null. With includeChildren false, only this level is
        /// searched.
        /// </summary>
        public MenuCommand FindByName(string name, bool includeChildren)
        {
            var result = Find(o => o.Name == name);
            if (result != null || !includeChildren)
            {
                return result;
            }

            foreach (var e in this)
            {
                result = e.Children.FindByName(name, true);
                if (result != null)
                {
                    return result;
                }
            }
            return null;
        }
    }
}
