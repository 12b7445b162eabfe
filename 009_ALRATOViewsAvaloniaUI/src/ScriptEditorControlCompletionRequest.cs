/*
 * Callback by which a script editor obtains completion items, together with the start and length
 * of the text fragment they apply to.
 */
using System.Collections.Generic;

using ALRATO.MVPCommon.ScriptEditor;

namespace ALRATO.Views.AvaloniaUI
{
    public delegate void ScriptEditorControlCompletionRequest(ScriptEditorControlBase sender, out int fragemtStart, out int fragmentLength, out ICollection<CompletionItem> completionList);
}
