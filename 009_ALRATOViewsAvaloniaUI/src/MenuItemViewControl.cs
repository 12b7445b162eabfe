/*
 * Adapts an Avalonia MenuItem to the button view-control interface, with Caption and Hint mapped
 * to the item's header and tooltip. A menu click first raises BeforeClick, which can cancel the
 * click through its ref flag. A cancelled click is marked handled and OnClick is skipped. Click
 * and the ICommand members raise OnClick directly when Enabled and do not raise BeforeClick.
 */
using Avalonia.Controls;
using ALRATO.MVP.Views.ViewControl;
using System.Windows.Input;

namespace ALRATO.Views.AvaloniaUI
{
    internal class MenuItemViewControl : ControlViewControl, IButtonViewControl
    {
        private readonly MenuItem mMenuItem;

        internal MenuItemViewControl(MenuItem menuItem)
            : base(menuItem)
        {
            mMenuItem = menuItem;
            mMenuItem.Click += MenuItemClick;
        }

        private void MenuItemClick(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            if (BeforeClick != null)
            {
                bool cancel = false;
                BeforeClick(this, ref cancel);
                if (cancel)
                {
                    e.Handled = true;
                    return;
                }
            }
            OnClick?.Invoke(this);
        }

        public void Click()
        {
            if (Enabled)
                OnClick?.Invoke(this);
        }
        bool ICommand.CanExecute(object parameter)
        {
            return Enabled;
        }

        void ICommand.Execute(object parameter)
        {
            if (Enabled)
                this.Click();
        }

        public string Caption 
        { 
            // A header that is not a string reads as an empty string.
            get { return mMenuItem.Header as string ?? string.Empty; } 
            set { mMenuItem.Header = value;  }
        }
        public string Hint 
        { 
            // A missing tooltip or one that is not a string reads as an empty string.
            get { return ToolTip.GetTip(mMenuItem) as string ?? string.Empty; } 
            set { ToolTip.SetTip(mMenuItem, value);  }
        }

        public event ButtonControlBeforeClickDelegate? BeforeClick;
        public event ButtonControlChangedDelegate? OnClick;
    }
}
