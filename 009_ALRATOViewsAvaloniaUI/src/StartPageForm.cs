/*
 * Builds an Avalonia start page. The parameterless constructor loads its XAML layout, and the
 * factory constructor wraps named buttons and text blocks in view controls. SetHtml passes text to
 * a Markdown viewer. SetRecentWindow rebuilds a list of rows, each with an icon, an open link and
 * a pin toggle. Clicks on those rows raise OnOpenRecent or OnTogglePinned with the entry stored in
 * the clicked button's Tag.
 */
using System.Drawing;
using Avalonia.Controls;
using Avalonia.Interactivity;
using Avalonia.Layout;
using Avalonia.Markup.Xaml;
using Avalonia.Media;
using ALRATO.MVP.Views;
using ALRATO.MVP.Views.ViewControl;
using ALRATO.MVP.Views.WindowManager;
using ALRATO.Utils;
using Markdown.Avalonia;
using System.IO;
using System.Collections.Generic;

namespace ALRATO.Views.AvaloniaUI
{
    public class StartPageForm : ChildFormBase, IStartPageView, IWindowView
    {
        private readonly StackPanel mRecentPanel;
        private readonly MarkdownScrollViewer mNewsViewer;

        public StartPageForm()
        {
            // The layout must be loaded first, because the FindControl lookups below search the
            // loaded control tree.
            InitializeComponent();

            mRecentPanel = this.FindControl<StackPanel>("recentPanel");
            mNewsViewer = this.FindControl<MarkdownScrollViewer>("newsViewer");
        }


        /// <summary>
        /// Chains to the parameterless constructor so the layout is loaded before the named
        /// controls are looked up and wrapped.
        /// </summary>
        public StartPageForm(IViewControlFactory viewControlFactory) : this()
        {
            

            RegisterServer = viewControlFactory.Create(this.FindControl<Button>("registerServerButton"));
            ProductHomePage = viewControlFactory.Create(this.FindControl<Button>("productHomePageButton"));
            TechnicalSupport = viewControlFactory.Create(this.FindControl<Button>("technicalSupportButton"));
            Purchase = viewControlFactory.Create(this.FindControl<Button>("purchaseButton"));
            FeatureRequest = viewControlFactory.Create(this.FindControl<Button>("featureRequestButton"));

            ProductVer = viewControlFactory.CreateLabel(this.FindControl<TextBlock>("productVerText"));
            RegisteredTo = viewControlFactory.CreateLabel(this.FindControl<TextBlock>("registeredToText"));
            RegName = viewControlFactory.CreateLabel(this.FindControl<TextBlock>("regNameText"));

        }    

        public void SetHtml(string html)
        {
            // The string goes to the viewer's Markdown property, so it is displayed as Markdown.
            mNewsViewer.Markdown = html;
        }

        public void SetRecentWindow(IEnumerable<StartPageViewRecentWindow> recentWindows)
        {
            // Clearing first makes each call replace the whole list, and an empty sequence leaves
            // the panel empty.
            mRecentPanel.Children.Clear();
            foreach (var recentWindow in recentWindows)
            {
                // The Tag carries the entry so the shared click handlers can tell which row was
                // clicked.
                var openButton = new Button { Content = recentWindow.Title, Tag = recentWindow, Classes = { "hyperlink" } };
                ToolTip.SetTip(openButton, recentWindow.Description);
                openButton.Click += RecentWindowClick;
                var pinButton = new Button { Content = recentWindow.IsPinned ? "Unpin" : "Pin", Tag = recentWindow, Classes = { "hyperlink" } };
                pinButton.Click += PinButtonClick;
                var row = new StackPanel { Orientation = Orientation.Horizontal, Margin = new Avalonia.Thickness(6, 0, 6, 0) };
                // When the entry has no bitmap, the per-type image is used instead. If the
                // converted result is null, the row is built without an icon.
                var image = (recentWindow.Bitmap ?? GetRecentWindowImage(recentWindow.WindowType)).ToAvaloniaImage();
                if (image != null)
                    row.Children.Add(image);
                row.Children.Add(openButton);
                row.Children.Add(pinButton);
                mRecentPanel.Children.Add(row);
            }
        }

        public void SetUrl(string url)
        {
            
        }

        protected override Bitmap GetGlyph()
        {
            return null;
        }

        private void InitializeComponent()
        {
            AvaloniaXamlLoader.Load(this);
        }

        /// <summary>
        /// Subclasses can override this to supply an icon per window type; this base version
        /// supplies none.
        /// </summary>
        protected virtual Bitmap GetRecentWindowImage(string windowType)
        {   
            return null;
        }

        private void PinButtonClick(object sender, RoutedEventArgs e)
        {
            // If the sender is not a Button or its Tag is not an entry, the event is raised with
            // null.
            var windowInfo = (sender as Button)?.Tag as StartPageViewRecentWindow;
            OnTogglePinned?.Invoke(windowInfo);
        }

        private void RecentWindowClick(object sender, RoutedEventArgs e)
        {
            var windowInfo = (sender as Button)?.Tag as StartPageViewRecentWindow;
            OnOpenRecent?.Invoke(windowInfo);
        }

        public ILabelViewControl ProductVer { get; }
        public ILabelViewControl RegisteredTo { get; }
        public ILabelViewControl RegName { get; }
        public IButtonViewControl RegisterServer { get;}
        public IButtonViewControl ProductHomePage { get;}
        public IButtonViewControl TechnicalSupport { get; }
        public IButtonViewControl FeatureRequest { get;}
        public IButtonViewControl Purchase { get;}

        public event StartPageViewOpenRecentDelegate OnOpenRecent;
        public event StartPageViewTogglePinnedDelegate OnTogglePinned;
    }
}
