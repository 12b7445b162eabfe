/*
 * Converts System.Drawing bitmaps into Avalonia images by writing each bitmap to memory as PNG and
 * decoding that stream. The result is cached per source bitmap, so the same bitmap object is
 * encoded only once. The extension methods forward to the Get methods. GetAvaloniaImage wraps the
 * cached image in a new Image control on every call.
 */
using System.Drawing;
using System.IO;
using System.Collections;
using Avalonia.Media.Imaging;
using Avalonia.Media;
using Avalonia.Controls;

namespace ALRATO.Views.AvaloniaUI
{
    public static class BitmapConvertor
    {
        /// <summary>
        /// Maps each source bitmap to its converted image; a missing key reads as null, which the
        /// type test below treats as a miss.
        /// </summary>
        private static Hashtable gGlyphToBitmap = new Hashtable();

        public static IImage? ToAvaloniaBitmap(this System.Drawing.Bitmap? glyph)
        {
            return GetAvaloniaBitmap(glyph);
        }

        public static Avalonia.Controls.Image? ToAvaloniaImage(this System.Drawing.Bitmap? glyph)
        {
            return GetAvaloniaImage(glyph);
        }

        public static IImage? GetAvaloniaBitmap(System.Drawing.Bitmap? glyph)
        {
            if (glyph is null)
                return null;
            if (gGlyphToBitmap[glyph] is IImage image)
                return image;

            using var memory = new MemoryStream();
            glyph.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
            // Rewinds the stream after the write so the decoder starts at the first byte rather
            // than at the end.
            memory.Position = 0;
            image = new Avalonia.Media.Imaging.Bitmap(memory);
            gGlyphToBitmap.Add(glyph, image);
            return image;
        }

        public static Avalonia.Controls.Image? GetAvaloniaImage(System.Drawing.Bitmap? glyph) 
        {
            return glyph is null ? null : new Avalonia.Controls.Image() { Source = ToAvaloniaBitmap(glyph) };
        }
    }
}
