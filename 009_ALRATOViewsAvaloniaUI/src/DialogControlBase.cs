/*
 * A base for dialog views that are shown and closed through an IDialogHost. SetTitle builds a
 * title bar on its first call: a bold caption, with an optional ✕ close button docked to the
 * right, put into row 0 of the grid named "mainGrid". Later calls only change the caption text.
 * Clicking the close button raises OnClosePressed and then calls the virtual CloseButtonClicked
 * hook. PrepareFocusedControl waits until a control is attached before focusing it. Subclasses set
 * Ok and Cancel.
 */
namespace ALRATO.Views.AvaloniaUI
{
   using System;
   using System.Threading.Tasks;
   using Avalonia;
   using Avalonia.Controls;
   using Avalonia.Interactivity;
   using ALRATO.MVP.Views;
   using ALRATO.MVP.Views.ViewControl;

   public abstract partial class DialogControlBase : UserControl, IDialogView
   {
      /// <summary>
      /// Leaves no dialog host; CloseView and ShowDialogAsync use the host given to the other
      /// constructor.
      /// </summary>
      protected DialogControlBase()
      {
      }

      protected DialogControlBase(IDialogHost dialogHost)
      {
         mDialogHost = dialogHost ?? throw new ArgumentNullException(nameof(dialogHost));
      }

      protected void PrepareFocusedControl<T>(string controlName)
         where T : Control
      {
         // Code below is needed because the found control is null within the constructor.
         var control = this.FindControl<T>(controlName);
         if (control != null)
            PrepareFocusedControl(control);
      }

      // Attach to this event because we init controls in the ctor() and name controls in XAML.
      protected void PrepareFocusedControl(Control control)
      {
         // Runs each time the control is attached to the visual tree: it focuses the control and,
         // for a TextBox, also selects all of its text.
         control.AttachedToVisualTree += (s, e) =>
         {
            // Set focus.
            control.Focus();

            var textControl = control as TextBox;
            if (textControl != null)
            {
               // Focus and select all text.
               textControl.SelectAll();
            }
         };
      }

      public void CloseView()
      {
         mDialogHost.CloseDialog(this);
      }

      public async Task ShowDialogAsync()
      {
         await mDialogHost.ShowDialogAsync(this);
      }

      public virtual void SetTitle(string caption, bool showCloseButton = true)
      {
         // After the first call only the text changes; showCloseButton is then ignored.
         if (mTitleBlock != null)
         {
            mTitleBlock.Text = caption;
            return;
         }

         var mainGrid = this.FindControlEx<Grid>("mainGrid");
         var title = CreateTitlePanel(caption, showCloseButton);

         // Inserted first among the grid's children and placed in row 0.
         mainGrid.Children.Insert(0, title);
         Grid.SetRow(title, 0);
      }

      private Control CreateTitlePanel(string caption, bool showCloseButton)
      {
         var titlePanel = new DockPanel();
         if (showCloseButton)
         {
            // The button is docked right and added before the text block, so the text, as the last
            // child of the DockPanel, fills the remaining width.
            var closeButton = new Button() { Content = "\u2715", Padding = new Thickness(6, 0) };
            closeButton.Click += CloseButton_Click;
            DockPanel.SetDock(closeButton, Avalonia.Controls.Dock.Right);
            titlePanel.Children.Add(closeButton);
         }
         mTitleBlock = new TextBlock() { Text = caption, FontWeight = Avalonia.Media.FontWeight.Bold, Margin = new Thickness(8, 4) };
         titlePanel.Children.Add(mTitleBlock);
         return titlePanel;
      }

      protected virtual void CloseButtonClicked()
      {
      }

      private void CloseButton_Click(object sender, RoutedEventArgs e)
      {
         // The out value from the handlers is discarded; the subclass hook runs afterwards either
         // way.
         OnClosePressed?.Invoke(out _);
         CloseButtonClicked();
      }

      private readonly IDialogHost mDialogHost;
      private TextBlock mTitleBlock;

      /// <summary>
      /// Set by subclasses.
      /// </summary>
      public IButtonViewControl Ok { get; protected set; }
      public IButtonViewControl Cancel { get; protected set; }

      public event DialogViewClosePressedDelegate OnClosePressed;
   }
}
