/*
 * Resolves image names to bitmaps. It first tries an avares resource under this assembly's Images
 * folder, and otherwise passes the bare name to the shared resource loader.
 */
using System.Drawing;

namespace Cassandra.AvaloniaUI
{
    internal static class CassandraImageLoader
    {
        private const string ResPath = "avares://Cassandra.AvaloniaUI/Images/";


        internal static Bitmap GetImage(string imageName)
        {
            var res = ResPath + imageName;
            return ALRATO.Views.AvaloniaUI.ResourceLoader.Exists(res)
                       ? ALRATO.Views.AvaloniaUI.ResourceLoader.LoadBitmap(res)
                       : ALRATO.Views.AvaloniaUI.ResourceLoader.LoadBitmap(imageName);
        }

        /// <summary>
        /// Uses the same lookup order, but returns an Avalonia image.
        /// </summary>
        internal static  Avalonia.Media.IImage GetAvaloniaImage(string imageName)
        {
            var res = ResPath + imageName;
            return ALRATO.Views.AvaloniaUI.ResourceLoader.Exists(res)
                       ? ALRATO.Views.AvaloniaUI.ResourceLoader.LoadAvaloniaBitmap(res)
                       : ALRATO.Views.AvaloniaUI.ResourceLoader.LoadAvaloniaBitmap(imageName);
        }

    }
}
