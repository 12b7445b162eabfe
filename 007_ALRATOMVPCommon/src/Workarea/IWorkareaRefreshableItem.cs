/*
 * Declares an item that makes a refresh engine and reports changed items from one.
 */
using System.Collections.Generic;

namespace ALRATO.MVPCommon.Workarea
{
    public interface IWorkareaRefreshableItem
    {
        IWorkareaRefreshEngine CreateRefreshEngine();
        IEnumerable<WorkareaChangedItem> UpdateRefreshState(IWorkareaRefreshEngine refreshEngine);
    }
}
