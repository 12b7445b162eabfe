/*
 * Adapts a NumericBox to the number view-control interface. It raises ValueChanged with this
 * wrapper whenever the box's text changes, and passes read-only state, selection and value
 * straight through.
 */
using Avalonia.Controls;
using ALRATO.MVP.Views.ViewControl;
using System;

namespace ALRATO.Views.AvaloniaUI
{
    internal class NumberBoxViewControl : ControlViewControl, INumberViewControl
    {
        private readonly NumericBox mNumberBox;

        internal NumberBoxViewControl(NumericBox numberBox, TextBlock label = null)
            : base(numberBox, label)
        {
            if (numberBox == null)
                throw new ArgumentNullException(nameof(numberBox));
            mNumberBox = numberBox;

            mNumberBox.SubscribeTextChanged((string value) =>
            {
                ValueChanged?.Invoke(this);
            });
        }

        public void SelectAll()
        {
            mNumberBox.SelectAll();
        }

        public bool ReadOnly
        {
            get { return mNumberBox.IsReadOnly; }
            set { mNumberBox.IsReadOnly = value; }
        }

        public decimal Value 
        { 
            get { return mNumberBox.Value; } 
            // Casts the value to int, which drops the fraction toward zero: 3.7 becomes 3 and -3.7
            // becomes -3. A value outside the int range throws OverflowException.
            set { mNumberBox.Value = (int)value; } 
        }

        public event EditControlChangedDelegate<decimal>? ValueChanged;
    }
}
