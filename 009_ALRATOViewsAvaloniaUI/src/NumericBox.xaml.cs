/*
 * An integer entry box that wraps a text box. Typed text is parsed as an invariant-culture
 * integer. A valid value is stored and reported to subscribers, while an invalid one shows the
 * parse error on the text box instead. Setting Value writes the text back while a lock counter is
 * raised, so that write is not treated as user input.
 */
using System;
using System.Collections.Generic;
using System.Diagnostics.CodeAnalysis;
using System.Globalization;
using Avalonia;
using Avalonia.Controls;
using Avalonia.Markup.Xaml;
using Avalonia.Media;

namespace ALRATO.Views.AvaloniaUI
{
    public class NumericBox : UserControl
    {
        #region Properties
        /// <summary>
        /// A direct property over Value so it can be bound; reads and writes go through the Value
        /// accessors.
        /// </summary>
        public static readonly DirectProperty<NumericBox, int> ValueProperty =
            AvaloniaProperty.RegisterDirect<NumericBox, int>(nameof(Value),
            o => o.Value, (o, v) => o.Value = v);
        #endregion

        #region Constructors
        [SuppressMessage("Microsoft", "CA2214:DoNotCallOverridableMethodsInConstructors")]
        public NumericBox()
        {
            InitializeComponent();

            mTextEditor = this.FindControlEx<TextBox>("textEditor");
            mActions = new List<NumericBoxTextChangedAction>();
            
            mTextEditor.SubscribeTextChanged((sender, value) => 
            {
                // Text written by the Value setter is ignored here, so subscribers hear only edits
                // made in the box.
                if (mLockChanges != 0)
                    return;
                if (ParseTextValue(value))
                {
                    foreach(NumericBoxTextChangedAction action in mActions)
                    {
                        // Subscribers get the raw text, and only after it parsed, so mValue
                        // already holds its number.
                        action(value);
                    }
                }
            });
        }
        #endregion 

        #region Actions
        public void SubscribeTextChanged(NumericBoxTextChangedAction action)
        {
            mActions.Add(action);
        }
        #endregion 

        #region Updates
        public void SelectAll()
        {
            mTextEditor.SelectAll();
        }
        #endregion

        #region Overrides
        private void InitializeComponent() => AvaloniaXamlLoader.Load(this);
        #endregion

        #region Helpers
        private bool ParseTextValue(string text)
        {
            try
            {
                // NumberStyles.Integer allows only surrounding whitespace and a leading sign: "
                // -12 " parses, while "1,000", "12.5" and numbers beyond int range fail.
                mValue = Int32.Parse(text, NumberStyles.Integer, CultureInfo.InvariantCulture);
                DataValidationErrors.ClearErrors(mTextEditor);
            }
            catch(Exception e)
            {
                // The exception message becomes the box's validation error, and mValue keeps its
                // previous value.
                DataValidationErrors.SetErrors(mTextEditor, new[] { e.Message }); 
                return false;
            }
            return true;
        }
        #endregion

        #region Methods
        private int mValue;
        private int mLockChanges;
        private readonly TextBox mTextEditor;
        private readonly List<NumericBoxTextChangedAction> mActions;
        #endregion 

        #region Properties
        public int Value 
        { 
            get => mValue;
            set
            {
                // A counter rather than a flag, so a nested set still leaves changes locked until
                // the outer set ends.
                mLockChanges++;
                mValue = value;
                mTextEditor.Text = value.ToString(CultureInfo.InvariantCulture);
                // Clears any error left from earlier invalid typing, since the text is now a valid
                // number.
                DataValidationErrors.ClearErrors(mTextEditor);
                mLockChanges--;
            }
        }
        public bool IsReadOnly
        {
            get => mTextEditor.IsReadOnly;
            set => mTextEditor.IsReadOnly = value;
        }
        #endregion
    }
}
