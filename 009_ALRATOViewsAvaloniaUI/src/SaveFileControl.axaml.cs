using System;
using System.ComponentModel;
using System.IO;
using Avalonia;
using Avalonia.Controls;

namespace ALRATO.Views.AvaloniaUI
{
    /// <summary>
    /// The members this part adds to SaveFileControl: they work on the same text box as Editor and
    /// FileName, so the dialog result and the typed name both end up in this one box.
    /// </summary>
    [Browsable(true)]
    public partial class SaveFileControl
    {
        private string initFileName;

        public new object DataContext
        {
            get => mFileNameEditor.DataContext;
            set => mFileNameEditor.DataContext = value;
        }

        bool? IsOptional;

        public string InitialFileName
        {
            get => mFileNameEditor.Text; set
            {
                int num = value.LastIndexOfAny(new char[]
                {
                    '\\', '/'
                });
                // A separator at index 0 (e.g. "/run.log") is not split, so the whole value stays
                // in the box and initFileName keeps its old value.
                if (num > 0)
                {
                    initFileName = value.Substring(num + 1);
                    mFileNameEditor.Text = value.Substring(0, num);
                }
                else
                    mFileNameEditor.Text = value;
                // Resolves a relative folder against the current working directory; throws if the
                // text is empty or holds invalid path characters.
                mFileNameEditor.Text = Path.GetFullPath(mFileNameEditor.Text);

            }
        }

        public virtual void Reset()
        {
            // A null IsOptional is treated as false, so Reset puts the watermark text into the
            // box.
            if (IsOptional is null)
                IsOptional = false;
            if (IsOptional.Value)
                mFileNameEditor.Text = null;
            else
            {
                mFileNameEditor.Text = mFileNameEditor.Watermark;
            }
        }
    }
}
