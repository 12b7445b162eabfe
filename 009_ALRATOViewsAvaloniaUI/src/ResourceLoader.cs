using System;
using System.Drawing;
using System.IO;
using Avalonia;
using Avalonia.Media;
using Avalonia.Platform;

namespace ALRATO.Views.AvaloniaUI
{
    public static class ResourceLoader
    {
        public static System.Drawing.Bitmap LoadBitmap(string uri)
        {
            // GDI+ reads from the stream for the bitmap's whole life, so it is left open.
            return new System.Drawing.Bitmap(OpenStream(uri));
        }
        
        public static IImage LoadAvaloniaBitmap(string uri)
        {
            using (Stream stream = OpenStream(uri))
                return new Avalonia.Media.Imaging.Bitmap(stream);
        }
        
        /// <summary>
        /// No Images prefix is added here, so uri must already be a full avares URI.
        /// </summary>
        public static bool Exists(string uri)
        {
            return AssetLoader.Exists(new Uri(uri));
        }

        private static Stream OpenStream(string uri)
        {
            // Bare names are resolved against the Images folder of the ALRATO.Views.AvaloniaUI
            // assembly, while full avares URIs pass through unchanged.
            if (!uri.StartsWith("avares://"))
                uri = "avares://ALRATO.Views.AvaloniaUI/Images/" + uri;
            return AssetLoader.Open(new Uri(uri));
        }
    }
}
