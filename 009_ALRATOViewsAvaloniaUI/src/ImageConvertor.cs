/*
 * Converts any System.Drawing image into an Avalonia image by saving it to memory as PNG and
 * decoding that stream. The result is cached per source image, so each image object is encoded
 * once. The extension methods forward to the Get methods, and GetAvaloniaImage wraps the cached
 * result in a new Image control.
 */
using System.Drawing;
using System.IO;
using System.Collections;
using Avalonia.Media.Imaging;
using Avalonia.Media;
using Avalonia.Controls;

namespace ALRATO.Views.AvaloniaUI
{
    public static class ImageConvertor
    {
        /// <summary>
        /// Maps each source image to its converted bitmap; a missing key reads as null, which the
        /// type test below treats as a miss.
        /// </summary>
        private static Hashtable gImageToBitmap = new Hashtable();

        public static IImage? ToAvaloniaBitmap(this System.Drawing.Image? image)
        {
            return GetAvaloniaBitmap(image);
        }

        public static Avalonia.Controls.Image? ToAvaloniaImage(this System.Drawing.Image? image)
        {
            return GetAvaloniaImage(image);
        }

        public static IImage? GetAvaloniaBitmap(System.Drawing.Image? image)
        {
            if (image is null)
                return null;
            if (gImageToBitmap[image] is IImage bitmap)
                return bitmap;

            using var memory = new MemoryStream();
            // PNG has an encoder for every image, also one made in memory, and the Avalonia
            // decoder reads it.
            image.Save(memory, System.Drawing.Imaging.ImageFormat.Png);
            // Rewinds the stream so the decoder reads the PNG from its first byte.
            memory.Position = 0;
            bitmap = new Avalonia.Media.Imaging.Bitmap(memory);
            // Hashtable.Add throws on a duplicate key; cached images return above, so only images
            // not yet converted reach this line.
            gImageToBitmap.Add(image, bitmap);
            return bitmap;
        }

        public static Avalonia.Controls.Image? GetAvaloniaImage(System.Drawing.Image? image) 
        {
            // Each call builds a new Image control, while its Source comes from the shared cache.
            return image is null ? null : new Avalonia.Controls.Image() { Source = ToAvaloniaBitmap(image) };
        }
    }
}
