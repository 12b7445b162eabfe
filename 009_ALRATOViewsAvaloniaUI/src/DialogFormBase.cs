/*
 * Base window for dialogs that sends a user's close through the OnClosePressed callback, while
 * CloseView closes without asking. Two flags guard re-entry. CloseView sets mClosingView, so the
 * Closing handler skips the callback. The Closing handler sets mClosingForm, so CloseView does not
 * call Close again while a close is already running. Both flags are reset in finally blocks, so an
 * exception does not leave them set.
 */
using System;
using ALRATO.MVP.Views;
using Avalonia.Controls;
using System.ComponentModel;
using ALRATO.MVP.Views.ViewControl;

namespace ALRATO.Views.AvaloniaUI
{
    public abstract class DialogFormBase : FormBase, IDialogView
    {
        protected DialogFormBase()
        {
            Closing += FormClosing;
        }

        public void CloseView()
        {
            mClosingView = true;
            
            try
            {
                if (!mClosingForm) Close();
            }
            finally 
            {
                mClosingView = false;
            }
        }


        protected override void OnOpened(EventArgs e)
        {
            // Applies the theme style before the base call raises Opened, so Opened handlers see
            // the styled window.
            ThemeManager.SetStyle(this);
            base.OnOpened(e);

        }
        private void FormClosing(object? sender, CancelEventArgs e)
        {
            mClosingForm = true;
            try
            {
                if (!mClosingView && OnClosePressed != null)
                {
                    OnClosePressed(out bool ok);
                    // Example: if the callback sets ok to false, Cancel becomes true and the
                    // window stays open.
                    e.Cancel = !ok;
                }
            }
            finally 
            {
                mClosingForm = false;
            }
        }

        public IButtonViewControl Ok { get; protected set; }
        public IButtonViewControl Cancel{ get; protected set; }
        public event ALRATO.MVP.Views.DialogViewClosePressedDelegate? OnClosePressed;

        bool mClosingView = false;
        bool mClosingForm = false;
    }

}
