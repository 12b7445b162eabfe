/*
 * Base user control for child windows shown inside a tab. SetParent places the control as a
 * TabItem's content, and ShowWindow runs the AfterShow hook that subclasses override. Subclasses
 * also supply the tab glyph through GetGlyph.
 */
using Avalonia.Controls;
using System;
using System.Drawing;

namespace ALRATO.Views.AvaloniaUI
{
    public class ChildFormBase : UserControl, ALRATO.MVP.Views.WindowManager.IWindowView
    {


        public ChildFormBase()
        {
            Caption = string.Empty;
        }
        public void ShowWindow()
        {
            AfterShow();
        }

        public void CloseWindow()
        {
            ;
        }

        public virtual void SetActiveWindow(bool isActive)
        {
            mIsActiveWindow = isActive;
        }

        /// <summary>
        /// The parent must be a TabItem; any other object makes the cast throw
        /// InvalidCastException.
        /// </summary>
        public void SetParent(object parent)
        {
            ((TabItem)parent).Content = this;
        }
        public string Caption { get;  set; } = string.Empty;
        public string CaptionHint { get;  set; } = string.Empty;

        protected virtual System.Drawing.Bitmap? GetGlyph() => null;
        protected virtual void AfterShow() { }

        /// <summary>
        /// Evaluated on each read, so GetGlyph runs every time the property is read.
        /// </summary>
        public System.Drawing.Image? Glyph => GetGlyph();

        public System.Nullable<System.Drawing.Color> TabColor { get; set; }
        private bool mIsActiveWindow = false;
    }
}
