/*
 * Extends Avalonia's ColorPicker with an empty state and a single change event. Any change to
 * Color marks the box selected and non-empty, then notifies subscribers. Toggling IsEmptyColor
 * also notifies them, passing the current Color.
 */
using Avalonia;
using Avalonia.Media;

using Avalonia.Controls;


namespace ALRATO.Views.AvaloniaUI
{
    public delegate void ColorBoxValueChangedAction(Color color);

    /// <summary>
    /// A colour picker that can also hold no colour: it is empty until a colour is picked or set.
    /// </summary>
    public class ColorBox : ColorPicker
    {
        private bool mIsEmptyColor = true;
        private event ColorBoxValueChangedAction mColorChanged;

        /// <summary>
        /// Reuses ColorPicker's style key so the base control theme still applies to this subclass.
        /// </summary>
        protected override System.Type StyleKeyOverride => typeof(ColorPicker);

        /// <summary>
        /// Only the Color change handler below sets this, to true, and nothing here resets it.
        /// </summary>
        public bool IsColorSelected { get; private set; }

        public bool IsEmptyColor
        {
            get => mIsEmptyColor;
            set
            {
                if (mIsEmptyColor == value)
                    return;
                mIsEmptyColor = value;
                // Subscribers get the still-held Color even when the box becomes empty, so they
                // must read IsEmptyColor.
                mColorChanged?.Invoke(Color);
            }
        }

        public bool IsReadOnly
        {
            get => !IsEnabled;
            set => IsEnabled = !value;
        }

        public void SubscribeColorChanged(ColorBoxValueChangedAction action)
        {
            mColorChanged += action;
        }

        protected override void OnPropertyChanged(AvaloniaPropertyChangedEventArgs change)
        {
            base.OnPropertyChanged(change);
            if (change.Property != ColorProperty)
                return;
            IsColorSelected = true;
            // Sets the field directly rather than the setter, so one colour change raises one
            // notification.
            mIsEmptyColor = false;
            mColorChanged?.Invoke(Color);
        }
    }
}
