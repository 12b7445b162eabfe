/*
 * Builds a dialog for entering a trigger name and class name, wrapping its markup-loaded text
 * boxes and OK/Cancel buttons in view controls from the injected factory. The parameterless
 * constructor only loads the markup.
 */
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.Views.AvaloniaUI;
using NoSQLManager.Cassandra.Views;

namespace Cassandra.AvaloniaUI
{
    public class CreateTriggerForm : DialogControlBase, ICreateTriggerView, IDialogView
    {
        public CreateTriggerForm()
        {
            InitializeComponent();
        }

        public CreateTriggerForm(IViewControlFactory viewControlFactory,
            IDialogHost dialogHost) : base(dialogHost)
        {
            // The markup must be loaded first, because the named controls looked up below exist
            // only after loading.
            InitializeComponent();

            var triggerNameBox = this.FindControlEx<TextBox>("triggerNameBox");
            PrepareFocusedControl(triggerNameBox);

            // Casting null to TextBlock picks the factory overload that takes a TextBlock.
            TriggerName = viewControlFactory.Create(triggerNameBox, (TextBlock)null);
            ClassName = viewControlFactory.Create(this.FindControlEx<TextBox>("classNameBox"), (TextBlock)null);
            Ok = viewControlFactory.Create(this.FindControlEx<Button>("okButton"));
            Cancel = viewControlFactory.Create(this.FindControlEx<Button>("cancelButton"));

            SetTitle("Create New Trigger", true);
        }

        public ITextViewControl TriggerName { get; }

        public ITextViewControl ClassName { get; }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
