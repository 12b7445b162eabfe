/*
 * Builds the about dialog from its markup and wraps each named text block and the OK button in
 * view controls made by the injected factory. A presenter can then fill and handle them through
 * IAboutView without touching Avalonia types. The two-argument constructor loads the markup first
 * and only then looks up controls by name, because the lookups depend on the loaded tree.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.Views.AvaloniaUI
{
    public class AboutForm : DialogControlBase, IAboutView
    {
        /// <summary>
        /// Loads only the markup, with no dialog host or wrapped controls, so every label property
        /// stays null.
        /// </summary>
        public AboutForm()
        {
            InitializeComponent();
        }
        
        public AboutForm(IViewControlFactory viewControlFactory, IDialogHost dialogHost) 
            : base(dialogHost)
        {
            this.InitializeComponent();
            // Each string must match a control name in the markup. A mismatch makes FindControl
            // return null, and that null is passed to the factory.
            this.ApplicationName = viewControlFactory.CreateLabel(this.FindControl<TextBlock>("productNameText"));
            this.CompanyWebSite = viewControlFactory.CreateLabel(this.FindControl<TextBlock>("companyWebSiteText"));
            this.ProductHomePage = viewControlFactory.CreateLabel(this.FindControl<TextBlock>("productHomePageText"));
            this.VersionType = viewControlFactory.CreateLabel(this.FindControl<TextBlock>("versionTypeText"));
            this.VersionNumber = viewControlFactory.CreateLabel(this.FindControl<TextBlock>("versionNumberText"));
            this.RegType = viewControlFactory.CreateLabel(this.FindControl<TextBlock>("registeredText"));
            this.RegUserName = viewControlFactory.CreateLabel(this.FindControl<TextBlock>("regUserNameText"));
            this.RegAdditionalInfo = viewControlFactory.CreateLabel(this.FindControl<TextBlock>("regAdditionalInfoText"));
            Button okButton = this.FindControl<Button>("okButton");
            this.Ok = viewControlFactory.Create(okButton);
            this.PrepareFocusedControl(okButton);
        }

        public ILabelViewControl ApplicationName { get; }
        
        public ILabelViewControl CompanyWebSite { get; }
        
        public ILabelViewControl ProductHomePage { get; }
        
        public ILabelViewControl VersionType { get; }
        
        public ILabelViewControl VersionNumber { get; }
        
        public ILabelViewControl RegType { get; }
        
        public ILabelViewControl RegUserName { get; }

        public ILabelViewControl RegAdditionalInfo { get; }

        public void SetTitle(string caption)
        {
            this.SetTitle(caption, true);
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }
    }
}
