/*
 * An in-memory IWorkareaItem tree for tests, plus a MenuCommand whose caption is its name. The
 * constructor links a child to its parent. CommandState is one settable object that is returned
 * for every command. The remaining members return fixed values: no properties, an empty script, no
 * glyph and no system or deleted flags.
 */
using System.Collections.Generic;
using System.Drawing;
using ALRATO.MVPCommon.Workarea;

namespace UITests
{
    /// <summary>
    /// A workarea item as the DB explorer's caller would hand it in.
    /// </summary>
    internal class TestWorkareaItem : IWorkareaItem
    {
        private readonly List<IWorkareaItem> mChildren = new List<IWorkareaItem>();

        /// <summary>
        /// Passing a parent sets Parent and also appends this item to that parent's list. AddChild
        /// only appends and leaves the child's Parent as it was.
        /// </summary>
        public TestWorkareaItem(string name, TestWorkareaItem parent = null)
        {
            Name = name;
            Parent = parent;
            parent?.mChildren.Add(this);
        }

        public MenuCommandState CommandState { get; set; } = new MenuCommandState();

        public void AddChild(IWorkareaItem subItem) => mChildren.Add(subItem);
        public void RemoveChild(IWorkareaItem subItem) => mChildren.Remove(subItem);
        public void ClearChildren() => mChildren.Clear();
        /// <summary>
        /// The argument is ignored. Every command gets the same CommandState object, so a test can
        /// set one state for all of them.
        /// </summary>
        public MenuCommandState GetMenuCommandState(MenuCommand menuCommand) => CommandState;
        public WorkareaItemPropertiesBase GetProperties() => null;
        public string GetHint() => Name;
        public string GetDisplayName() => Name;
        public string GetScript(string scriptType) => string.Empty;
        public MenuCommandList ExplorerMenuCommands { get; } = new MenuCommandList();
        public MenuCommand Default { get; set; }
        public string Name { get; }
        public string ItemType => "Test";
        public Bitmap Glyph => null;
        public Color? Color => null;
        public bool Expanded { get; set; }
        /// <summary>
        /// Counts whatever is in mChildren, including items added through AddChild or the
        /// constructor of a child.
        /// </summary>
        public int ChildCount => mChildren.Count;
        public bool ShowChildCountInDBExplorer => false;
        public bool IsSystem => false;
        public bool IsDeleted => false;
        public IEnumerable<IWorkareaItem> Children => mChildren;
        public IWorkareaItem Parent { get; set; }
        public IWorkareaItem OldParent { get; set; }
        public IWorkareaItem OldNextSibling { get; set; }
        public IWorkareaItem OldPrevSibling { get; set; }
    }

    /// <summary>
    /// A command with no glyph whose Caption is its Name, so a test can give it any text.
    /// </summary>
    internal class TestMenuCommand : MenuCommand
    {
        public TestMenuCommand(string name) : base(name) { }
        public override string Caption => Name;
        public override Bitmap Glyph => null;
    }
}
