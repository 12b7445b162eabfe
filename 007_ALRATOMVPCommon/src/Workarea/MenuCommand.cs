/*
 * Defines the base for menu commands. Each command has a required name and its own MenuCommandList
 * of children, and a command with any children counts as a group. Subclasses must supply Caption
 * and Glyph. They may override the shortcut, toolbar visibility and the two enabled checks, which
 * default to None, true and false. The shortcut keys a command can carry are enumerated alongside.
 */
using System;
using System.Collections.Generic;
using System.Drawing;

namespace ALRATO.MVPCommon.Workarea
{
    public abstract class MenuCommand
    {
        readonly string mName;
        readonly MenuCommandList mChildren;

        protected MenuCommand(string commandName)
        {
            mName = commandName ?? throw new ArgumentNullException("commandName");
            mChildren = new MenuCommandList();
        }

        protected MenuCommand(string commandName, IEnumerable<MenuCommand> children)
        {
            mName = commandName ?? throw new ArgumentNullException("commandName");
            mChildren = new MenuCommandList(children);
        }

        /// <summary>
        /// Appends " (Pro only)" when isFreeware is true, so "Export" becomes "Export (Pro only)";
        /// otherwise the caption is returned unchanged.
        /// </summary>
        protected static string GetCaption(string caption, bool isFreeware)
        {
            return string.Concat(caption, (isFreeware ? " (Pro only)" : ""));
        }

        public string Name { get { return mName; } }
        public virtual MenuCommandShortcut Shortcut { get { return MenuCommandShortcut.None; } }
        public bool BeginGroup { get; set; }
        public bool Default { get; set; }
        public bool IsGroup { get { return mChildren.Count != 0; } }
        public abstract string Caption { get; }
        public abstract Bitmap Glyph { get; }

        public virtual bool VisibleInMainToolbar { get { return true; } }
        public virtual bool IsEnabledInMainMenu(IWorkareaItem activeItem) { return false; }
        public virtual bool IsEnabledInDatabaseMenu(IWorkareaItem databaseItem) { return false; }

        public MenuCommandList Children { get { return mChildren; } }
    }

    public enum MenuCommandShortcut
    {
        None,
        Del,
        Enter,
        CtrlN,
        CtrlS
    }
}
