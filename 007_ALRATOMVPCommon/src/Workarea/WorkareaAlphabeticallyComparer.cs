/*
 * Orders workarea items by Name using ordinal comparison, so uppercase letters sort before
 * lowercase ones.
 */
using System;
using System.Collections.Generic;

namespace ALRATO.MVPCommon.Workarea
{
    public class WorkareaAlphabeticallyComparer : IComparer<IWorkareaItem>
    {
        public int Compare(IWorkareaItem x, IWorkareaItem y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.Ordinal);
        }
    }
}
