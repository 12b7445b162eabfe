/*
 * Provides a concrete command captioned by its own name, with no glyph, that holds child commands.
 */
using System.Collections.Generic;
using System.Drawing;

namespace ALRATO.MVPCommon.Workarea
{
    public class MenuCommandGroup
        : MenuCommand
    {
        public MenuCommandGroup(string commandName, IEnumerable<MenuCommand> children)
            : base(commandName, children)
        {
        }

        /// <summary>
        /// The params form lets children be listed inline; either way, they are copied into a new
        /// list.
        /// </summary>
        public MenuCommandGroup(string commandName, params MenuCommand[] children)
            : base(commandName, children)
        {
        }

        public override string Caption => Name;
        public override Bitmap Glyph => null;
    }
}
