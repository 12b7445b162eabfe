/*
 * Routes text and enabled-state subscriptions of text boxes through two shared static managers,
 * one per value type, so UnsubscribeAll must clear both.
 */
using Avalonia;
using Avalonia.Controls;
using Avalonia.Input;

namespace ALRATO.Views.AvaloniaUI
{
    public static class TextBoxExtension
    {
        private static readonly ControlSubscribeManager<TextBox, string> gSubscribeStringManager = 
            new ControlSubscribeManager<TextBox, string>();
        private static readonly ControlSubscribeManager<TextBox, bool> gSubscribeBoolManager = 
            new ControlSubscribeManager<TextBox, bool>();

        public static void SubscribeTextChanged(this TextBox textBox, System.Action<TextBox, string> action)
        {
            // The wrapper captures the text box, so the callback gets it together with the new
            // text.
            gSubscribeStringManager.Subscribe(textBox, TextBox.TextProperty,
                value => action(textBox, value));
        }

        public static void SubscribeEnabledChanged(this TextBox textBox, System.Action<TextBox, bool> action)
        {
            gSubscribeBoolManager.Subscribe(textBox, InputElement.IsEnabledProperty,
                value => action(textBox, value));
        }

        public static void UnsubscribeAll(this TextBox textBox)
        {
            gSubscribeStringManager.UnsubscribeAll(textBox);
            gSubscribeBoolManager.UnsubscribeAll(textBox);
        }

        public static void ScroolDown(this TextBox textBox)
        {
            // An index beyond the text is coerced to its end, which moves the caret past the last
            // character.
            textBox.CaretIndex = int.MaxValue;
        }
    }
}
