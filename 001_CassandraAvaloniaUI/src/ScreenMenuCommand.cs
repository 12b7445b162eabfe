using System;
using System.Drawing;
using ALRATO.DI;
using ALRATO.MVPCommon.Workarea;

namespace Cassandra.AvaloniaUI
{
    /// <summary>
    /// A main-menu entry that opens one screen: the view is resolved from the container when the
    /// entry is chosen. It is enabled whatever item is active.
    /// </summary>
    public class ScreenMenuCommand : MenuCommand
    {
        private readonly string mCaption;
        private readonly Func<IDIContainer, object> mResolveView;
        private readonly bool mVisibleInMainToolbar;

        public ScreenMenuCommand(string caption, Func<IDIContainer, object> resolveView, bool visibleInMainToolbar = false)
            : base(caption)
        {
            mCaption = caption;
            mResolveView = resolveView ?? throw new ArgumentNullException(nameof(resolveView));
            mVisibleInMainToolbar = visibleInMainToolbar;
        }

        public override string Caption => mCaption;
        public override Bitmap Glyph => null;
        public override bool VisibleInMainToolbar => mVisibleInMainToolbar;
        public override bool IsEnabledInMainMenu(IWorkareaItem activeItem) => true;

        public object ResolveView(IDIContainer container) => mResolveView(container);
    }
}
