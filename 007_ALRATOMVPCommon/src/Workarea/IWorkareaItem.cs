/*
 * Declares a node in the workarea tree. Each node holds children and a settable parent, and
 * supplies menu commands with their per-item state, properties, scripts and display text. It also
 * carries settable OldParent and sibling references alongside Parent.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ALRATO.MVPCommon.Workarea
{
    public interface IWorkareaItem
    {
        void AddChild(IWorkareaItem subItem);
        void RemoveChild(IWorkareaItem subItem);
        void ClearChildren();

        /// <summary>
        /// Returns the caption and enabled flag for one command as it applies to this item.
        /// </summary>
        MenuCommandState GetMenuCommandState(MenuCommand menuCommand);
        WorkareaItemPropertiesBase GetProperties();

        string GetHint();
        string GetDisplayName();
        string GetScript(string scriptType);

        MenuCommandList ExplorerMenuCommands { get; }
        MenuCommand Default { get; }

        string Name { get; }
        string ItemType { get; }
        Bitmap Glyph { get; }
        Color? Color { get; }
        bool Expanded { get; set; }

        int ChildCount { get; }
        bool ShowChildCountInDBExplorer { get; }

        bool IsSystem { get; }
        bool IsDeleted { get; }

        IEnumerable<IWorkareaItem> Children { get; }

        IWorkareaItem Parent { get; set; }
        IWorkareaItem OldParent { get; set; }
        IWorkareaItem OldNextSibling { get; set; }
        IWorkareaItem OldPrevSibling { get; set; }
    }
}
