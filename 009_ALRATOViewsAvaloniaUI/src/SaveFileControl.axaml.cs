using System;
using System.ComponentModel;
using System.IO;
using Avalonia;
using Avalonia.Controls;

namespace ALRATO.Views.AvaloniaUI
{
    [Browsable(true)]
    public partial class SaveFileControl : UserControl
    {
        /// <summary>
        /// Shared by Editor and FileName, so the dialog result and the typed name both end up in
        /// this one box.
        /// </summary>
        protected TextBox path;
        protected Button dotsBtn;
        protected SaveFileDialog saveDlg;
        private string initFileName;
        
        public SaveFileControl()
        {
            InitializeComponent();
            
            path = this.FindControlEx<TextBox>("txtGenFilePath");
            dotsBtn = this.FindControlEx<Button>("btnGenDots");
            saveDlg = new SaveFileDialog();
            
            dotsBtn.Click += delegate
            {
                #pragma warning disable 4014
                DialogAddFilters(saveDlg, GetFilters());
                saveDlg.InitialFileName = initFileName;
                saveDlg.ShowAsync(FindParentWindow()).ContinueWith(t =>
                {
                    // An empty or null result means the dialog was cancelled; the box keeps its
                    // current text.
                    if (t.Result == null || string.IsNullOrEmpty(t.Result))
                        return;
                    // Runs in a task continuation, so the box update may not happen on the UI
                    // thread.
                    Editor.Text = t.Result;
                    // Overwrites the full path just set by Editor.Text, so the box ends up holding
                    // only the bare name, e.g. "C:\logs\run.log" becomes "run".
                    FileName = Path.GetFileNameWithoutExtension(t.Result);
                });
            };
        }

        internal virtual string[][] GetFilters()
        {
            return null;
        }

        public new object DataContext
        {
            get => path.DataContext;
            set => path.DataContext = value;
        }

        public string FileName { get => path.Text; set => path.Text = value; }
        public TextBox Editor => path;

        bool? IsOptional;

        public string InitialFileName
        {
            get => path.Text; set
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
                    path.Text = value.Substring(0, num);
                }
                else
                    path.Text = value;
                // Resolves a relative folder against the current working directory; throws if the
                // text is empty or holds invalid path characters.
                path.Text = Path.GetFullPath(path.Text);

            }
        }

        public virtual void Reset()
        {
            // A null IsOptional is treated as false, so Reset puts the watermark text into the
            // box.
            if (IsOptional is null)
                IsOptional = false;
            if (IsOptional.Value)
                path.Text = null;
            else
            {
                path.Text = path.Watermark;
            }
        }
    }
}
