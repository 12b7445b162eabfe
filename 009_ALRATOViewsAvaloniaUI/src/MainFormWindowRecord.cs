/*
 * Presents one IWindowView as two controls: a tab page, whose header is a grid holding an optional
 * glyph, the caption and a close button, and a menu item showing the same caption, colour and
 * glyph. The constructor builds the tab page before the menu item, and both read from Window.
 * Update copies the current caption, hint and colour into both controls. SetActiveWindow bolds the
 * menu entry and shows or hides the close button, which the pointer handlers on the tab also
 * toggle.
 */
using Avalonia.Controls;
using Avalonia.Input;
using Avalonia.Layout;
using Avalonia.Media;
using ALRATO.MVP.Views.WindowManager;
using System;

namespace ALRATO.Views.AvaloniaUI
{
    internal class MainFormWindowRecord
    {
        internal MainFormWindowRecord(IWindowView window)
        {
            // The null check must come first, because both builder methods below read Window.
            Window = window ?? throw new ArgumentNullException(nameof(window));
            CreateWindowPage();
            CreateMenuWindowButton();
        }

        internal void Update()
        {
            // An empty hint leaves the existing tooltip as it is.
            if (Window.CaptionHint != string.Empty)
                ToolTip.SetTip(mGridPanel, Window.CaptionHint);
            mPageTextBlock.Text = Window.Caption;
            // Without a colour the previous brush stays, so clearing TabColor does not reset the
            // text colour.
            if (Window.TabColor.HasValue)
                mPageTextBlock.Foreground = Window.TabColor.Value.ToSolidBrush();
            mMenuButtonTextBlock.Text = Window.Caption;
        }

        internal void SetActiveWindow(bool isActive)
        {
            mMenuButtonTextBlock.FontWeight = isActive ? FontWeight.Bold : FontWeight.Normal;
            // An inactive tab keeps its close button while the pointer is over it. PointerExited
            // hides it later.
            PageCloseButton.IsVisible = isActive || Page.IsPointerOver;
        }

        internal IWindowView Window { get; private set; }
        internal TabItem Page { get; private set; }
        internal Button PageCloseButton { get; private set; }
        internal MenuItem MenuButton { get; private set; }

        private void CreateWindowPage()
        {
            Page = new TabItem();
            Page.PointerEntered += delegate { PageCloseButton.IsVisible = true;  };
            // The button stays visible only if this page is the selected item of its parent
            // TabControl. A page outside a TabControl compares against null, so its button is
            // hidden.
            Page.PointerExited += delegate { PageCloseButton.IsVisible = ((Page?.Parent as TabControl)?.SelectedItem == Page); };

            // Column 0 holds the glyph, column 1 the caption, which takes the leftover width, and
            // column 2 the close button. MaxWidth 300 caps the header, and the caption's ellipsis
            // trimming absorbs any overflow.
            mGridPanel = new Grid
            {
                ColumnDefinitions = new ColumnDefinitions("Auto,*,Auto"),
                MaxWidth = 300
            };
            // For example, caption "Log" and hint "Trace" give a two-line tip, "Log" then "Trace";
            // an empty hint gives just "Log".
            string tooltip = Window.CaptionHint != "" ? Window.Caption + "\n" + Window.CaptionHint : Window.Caption;
            ToolTip.SetTip(mGridPanel, tooltip);

            if (Window.Glyph != null)
            {
                Image img = new Image
                {
                    Source = Window.Glyph.ToAvaloniaBitmap(),
                    Stretch = Stretch.None
                };
                mGridPanel.Children.Add(img);
                Grid.SetColumn(img, 0);
            }

            mPageTextBlock = new TextBlock
            {
                Text = Window.Caption,
                VerticalAlignment = VerticalAlignment.Center,
                HorizontalAlignment = HorizontalAlignment.Stretch,
                Margin = new Avalonia.Thickness(4, 0, 4, 0),
                TextTrimming = Avalonia.Media.TextTrimming.CharacterEllipsis
            };
            if (Window.TabColor.HasValue)
                mPageTextBlock.Foreground = Window.TabColor.Value.ToSolidBrush();

            mGridPanel.Children.Add(mPageTextBlock);
            Grid.SetColumn(mPageTextBlock, 1);

            Image imgClose = new Image
            {
                Source = ResourceLoader.LoadAvaloniaBitmap("close-page.png"),
                Stretch = Stretch.None,
                HorizontalAlignment = HorizontalAlignment.Center,
                VerticalAlignment = VerticalAlignment.Center
            };
            ToolTip.SetTip(imgClose, "Close window");
            // The button copies the text block's background for its fill and border so it blends
            // into the header. It starts hidden and appears through hover or SetActiveWindow.
            PageCloseButton = new Button
            {
                Content = imgClose,
                Width = 20,
                Height = 20,
                Background = mPageTextBlock.Background,
                BorderBrush = mPageTextBlock.Background,
                IsVisible = false
            };
            mGridPanel.Children.Add(PageCloseButton);
            Grid.SetColumn(PageCloseButton, 2);

            Page.Header = mGridPanel;

            // Window.SetParent hands the finished tab page to the window view.
            Window.SetParent(Page);
        }

        private void CreateMenuWindowButton()
        {
            mMenuButtonTextBlock = new TextBlock()
            {
                Text = Window.Caption
            };
            // Uses the same colour as the tab caption, so the tab and the menu entry match.
            if (Window.TabColor.HasValue)
                mMenuButtonTextBlock.Foreground = Window.TabColor.Value.ToSolidBrush();
            MenuButton = new MenuItem()
            {
                Header = mMenuButtonTextBlock
            };
            if (Window.Glyph != null)
                MenuButton.Icon = Window.Glyph.ToAvaloniaImage();
        }

        /// <summary>
        /// Kept as a field so that Update can change its text and SetActiveWindow its weight.
        /// </summary>
        private TextBlock mMenuButtonTextBlock;

        private Grid mGridPanel;
        private TextBlock mPageTextBlock;
    }
}
