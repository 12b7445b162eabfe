/*
 * Immutable entry for a recently opened window on the start page, holding title, description,
 * window type name, color, image and pinned flag.
 */
using System;
using System.Drawing;

namespace ALRATO.MVP.Views
{
    public class StartPageViewRecentWindow
    {
        #region Constructors and destructors

        /// <summary>
        /// Title, description and window type must be non-null or ArgumentNullException is thrown;
        /// the bitmap is not checked and may be null, and the color is a value type.
        /// </summary>
        public StartPageViewRecentWindow(string title, string description, string windowType, Color color, Bitmap bitmap, bool isPinned)
        {
            if (title == null)
            {
                throw new ArgumentNullException("title");
            }
            if (description == null)
            {
                throw new ArgumentNullException("description");
            }
            if (windowType == null)
            {
                throw new ArgumentNullException("windowType");
            }

            this.Title = title;
            this.Description = description;
            this.WindowType = windowType;
            this.WindowColor = color;
            this.Bitmap = bitmap;
            this.IsPinned = isPinned;
        }
        #endregion

        #region Properties

        public string Title { get; }

        public string Description { get; }

        public string WindowType { get; }

        public Color WindowColor { get; }

        public Bitmap Bitmap { get; }

        public bool IsPinned { get; }

        #endregion
    }
}
