/*
 * Avalonia child window for editing an aggregate. The XAML layout supplies three buttons and a CQL
 * editor, and the factory constructor wraps each one as a view control exposed through the view
 * interface. The parameterless constructor only loads the layout, so the four control properties
 * stay null unless the factory constructor runs.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.Views.AvaloniaUI;
using NoSQLManager.Cassandra.Views;
using ALRATO.MVP.Views.WindowManager;
using AvaloniaColor = Avalonia.Media.Color;

namespace Cassandra.AvaloniaUI
{
    public class AggregateEditorForm : ChildFormBase, IAggregateEditorView, IWindowView
    {
        public AggregateEditorForm()
        {
            InitializeComponent();
        }


        public AggregateEditorForm(IViewControlFactory viewControlFactory) : this()
        {
            // FindControl looks names up in the loaded XAML, so this depends on this() having
            // already run InitializeComponent.
            this.RefreshControl = viewControlFactory.Create(this.FindControl<Button>("refreshButton"));
            this.ApplyControl = viewControlFactory.Create(this.FindControl<Button>("applyButton"));
            this.CancelControl = viewControlFactory.Create(this.FindControl<Button>("cancelButton"));
            // The null second argument means no label TextBlock is passed, and the cast selects
            // the overload.
            this.CQLControl = viewControlFactory.Create(this.FindControl<CqlEditorControl>("cqlEditor"), (TextBlock)null);
        }


        protected override System.Drawing.Bitmap GetGlyph() =>
            CassandraImageLoader.GetImage("aggregate.png");


        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }


        public IButtonViewControl ApplyControl { get; }


        public IButtonViewControl CancelControl { get; }


        public IButtonViewControl RefreshControl { get; }


        public ITextViewControl CQLControl { get; }
    }
}
