/*
 * Adapts a NumericUpDown to the number view-control interface. ValueChanged is raised from the
 * control's bubbling ValueChanged routed event with handled events included, so it fires even
 * after another handler has marked the event handled.
 */
using Avalonia.Controls;
using Avalonia.Interactivity;
using ALRATO.MVP.Views.ViewControl;
using System;

namespace ALRATO.Views.AvaloniaUI
{
    internal class NumberUpDownViewControl : ControlViewControl, INumberViewControl
    {
        private readonly NumericUpDown mNumberBox;

        internal NumberUpDownViewControl(NumericUpDown numberBox, TextBlock label = null)
            : base(numberBox, label)
        {
            mNumberBox = numberBox ?? throw new ArgumentNullException(nameof(numberBox));
            mNumberBox.AddHandler(NumericUpDown.ValueChangedEvent, (object s, NumericUpDownValueChangedEventArgs e) =>
            {
                ValueChanged?.Invoke(this);
            }, RoutingStrategies.Bubble, true);
        }

        /// <summary>
        /// Left empty, so calling it has no effect on this control.
        /// </summary>
        public void SelectAll()
        {
        }

        public bool ReadOnly
        {
            get { return mNumberBox.IsReadOnly; }
            set { mNumberBox.IsReadOnly = value; }
        }

        public decimal Value
        {
            // The control stores a decimal?; an empty box reads as 0.
            get { return mNumberBox.Value ?? 0; }
            // Stores the decimal as it is, with no rounding.
            set { mNumberBox.Value = value; }
        }

        public event EditControlChangedDelegate<decimal>? ValueChanged;
    }
}
