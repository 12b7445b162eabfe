/*
 * Converts between a list of file dialog filters and a pipe-separated string of name and pattern
 * pairs, such as Text|*.txt|All|*.*, in both directions.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Text;
using Avalonia.Controls;


namespace ALRATO.Views.AvaloniaUI
{
    public static class FileDialogHelper
    {
        public static string FileDialogFilterToString(IList<FileDialogFilter> filters)
        {
            StringBuilder result = new();

            foreach (var filter in filters)
            {
                if (result.Length != 0)
                    result.Append('|');
                // Only the first extension of each filter is written, and a filter with no
                // extensions is written as *.*.
                string extension = filter.Extensions.Count != 0 ? @"*." + filter.Extensions[0] : "*.*";
                result.Append(filter.Name + '|' + extension);
            }
            return result.ToString();
        }
        
        public static List<FileDialogFilter> FileDialogFilterFromString(string filters)
        {
            string[] items = filters.Split('|');
            // Names and patterns alternate, so an odd piece count means a name without a pattern;
            // an empty string splits into one piece and throws too.
            if (items.Length % 2 != 0)
                throw new ArgumentException($"Wrong filter string '{filters}'.");
            List<FileDialogFilter> result = new();
            int i = 0;
            while (i < items.Length)
            {
                FileDialogFilter filter = new();
                filter.Name = items[i++];
                string extension = items[i++];
                // Strips a leading asterisk and then a leading dot, so *.txt, .txt and txt all
                // give txt, while *.* gives *.
                if (extension.StartsWith(@"*"))
                    extension = extension.Remove(0, 1);
                if (extension.StartsWith("."))
                    extension = extension.Remove(0, 1);
                filter.Extensions = new List<string>() { extension };
                result.Add(filter);
            }
            return result;
        }
    }
}
