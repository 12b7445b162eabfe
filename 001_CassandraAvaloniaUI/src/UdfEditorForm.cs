/*
 * Provides a child form for editing a user-defined function's CQL, with refresh, apply and cancel
 * buttons. The factory constructor wraps each XAML control in a view-control adapter exposed
 * through the view interface's properties.
 */
using System.Drawing;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ALRATO.Views.AvaloniaUI;
using ALRATO.MVP.Views.ViewControl;

namespace Cassandra.AvaloniaUI
{
    public class UdfEditorForm : ChildFormBase, NoSQLManager.Cassandra.Views.IUdfEditorView
    {
        public UdfEditorForm()
        {
            InitializeComponent();
        }

        /// <summary>
        /// Chains to the parameterless constructor, so the XAML is loaded before the FindControl
        /// lookups run.
        /// </summary>
        public UdfEditorForm(IViewControlFactory viewControlFactory) : this()
        {
            RefreshControl = viewControlFactory.Create(this.FindControl<Button>("refreshButton"));
            ApplyControl = viewControlFactory.Create(this.FindControl<Button>("applyButton"));
            CancelControl = viewControlFactory.Create(this.FindControl<Button>("cancelButton"));
            // Passes a null label, so the CQL editor is wrapped without an associated caption.
            CQLControl = viewControlFactory.Create(this.FindControl<CqlEditorControl>("cqlEditor"), (TextBlock)null);
        }

        /// <summary>
        /// Reuses the function image that CQL completion uses for functions.
        /// </summary>
        protected override Bitmap GetGlyph()
        {
            return CassandraImageLoader.GetImage("function.png");
        }

        #region Component Designer generated code
        /// <summary>
        /// Required method for Designer support - do not modify
        /// the contents of this method with the code editor.
        /// </summary>
        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
        #endregion

        public ALRATO.MVP.Views.ViewControl.IButtonViewControl ApplyControl { get; }
        public ALRATO.MVP.Views.ViewControl.IButtonViewControl CancelControl { get; }
        public ALRATO.MVP.Views.ViewControl.IButtonViewControl RefreshControl { get; }
        public ITextViewControl CQLControl { get; }
    }
}
