/*
 * Orders property sets by Name using the invariant culture, so the order does not depend on the
 * user's locale, unlike CompareTo.
 */
using System;
using System.Collections.Generic;

namespace ALRATO.MVPCommon.Workarea
{
    public class WorkareaItemPropertiesByNameComparer<T> : IComparer<T>
        where T : WorkareaItemPropertiesBase
    {
        #region IComparer<T> Members

        public int Compare(T x, T y)
        {
            return string.Compare(x.Name, y.Name, StringComparison.InvariantCulture);
        }

        #endregion
    }
}
