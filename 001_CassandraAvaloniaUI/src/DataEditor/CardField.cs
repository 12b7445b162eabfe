/*
 * Links one data set column to its editing controls: a name label, a null check box, an optional
 * pair of blob buttons and one editor that is a TextBox, CheckBox or NumericUpDown. SetValue
 * pushes a database value into whichever editor matches its runtime type, and GetValue reads it
 * back, converted by the column's DataType. A nesting counter, mLockChanges, is raised around
 * every programmatic update, so editor events fired by the code itself do not count as user edits.
 * User edits clear the null flag and raise OnValueChanged. Close detaches the handlers that the
 * constructor attached.
 */
using System;

using Avalonia.Controls;
using Avalonia.Interactivity;
using ALRATO.CassanrdraUtils;
using ALRATO.CassanrdraUtils.Data;
using ALRATO.Views.AvaloniaUI;

namespace Cassandra.AvaloniaUI.DataEditor
{
    /// <summary>
    /// Receives the field whose value the user changed or whose null flag the user toggled.
    /// </summary>
    internal delegate void CardFieldValueChangedHandler(CardField sender);

    /// <summary>
    /// CardField
    /// </summary>
    internal class CardField
    {
        #region Публичный интерфейс

        /// <summary>
        /// Only one editor kind gets a change handler, checked in the order TextBox, CheckBox,
        /// NumericUpDown; any other control type is never reported as changed.
        /// </summary>
        internal CardField(CassandraDataSetColumn column, TextBlock nameLabel, CheckBox nullEditor, Control editor,
            Button saveBlobButton, Button loadBlobButton)
        {
            Column = column;
            NameLabel = nameLabel;
            NullEditor = nullEditor;
            Editor = editor;
            SaveBlobButton = saveBlobButton;
            LoadBlobButton = loadBlobButton;

            // SubscribeTextChanged reports the current text at once; that is no user edit.
            mLockChanges += 1;
            NullEditor.Click += NullEditor_Click;
            if (AsTextBoxEditor != null)
                AsTextBoxEditor.SubscribeTextChanged(TextBox_TextChanged);
            else if (AsCheckBoxEditor != null)
                AsCheckBoxEditor.Click += CheckBox_Click;
            else if (AsNumericUpDownEditor != null)
                AsNumericUpDownEditor.ValueChanged += NumericUpDown_ValueChanged;
            mLockChanges -= 1;
        }

        /// <summary>
        /// Undoes exactly the subscriptions made in the constructor, so no handler of this field
        /// runs after Close.
        /// </summary>
        internal void Close()
        {
            NullEditor.Click -= NullEditor_Click;

            if (AsTextBoxEditor != null)
                AsTextBoxEditor.UnsubscribeAll();
            else if (AsCheckBoxEditor != null)
                AsCheckBoxEditor.Click -= CheckBox_Click;
            else if (AsNumericUpDownEditor != null)
                AsNumericUpDownEditor.ValueChanged -= NumericUpDown_ValueChanged;
        }
        #endregion


        #region Входные поля
        internal CassandraDataSetColumn Column { get; }


        internal TextBlock NameLabel { get; }

        internal Control Editor { get; }

        internal TextBox AsTextBoxEditor => Editor as TextBox;
        internal NumericUpDown AsNumericUpDownEditor => Editor as NumericUpDown;
        internal CheckBox AsCheckBoxEditor => Editor as CheckBox;


        internal CheckBox NullEditor { get; }


        /// <summary>
        /// This is a counter rather than a flag because the updates nest: SetValue(DBNull) raises
        /// it to 1, SetNullValue to 2 and ClearValue to 3. It returns to 0 only when all of them
        /// finish, and the handlers act only at 0.
        /// </summary>
        private int mLockChanges;

        internal Button SaveBlobButton { get; set; }

        internal Button LoadBlobButton { get; set; }

        #endregion


        #region Доступ к значениям

        /// <summary>
        /// Resets the editor to its type's empty value. Decimal text columns show "0" rather than
        /// empty text, and the watermark is cleared so a blob caption left by SetBlobValue
        /// disappears.
        /// </summary>
        private void ClearValue()
        {
            mLockChanges += 1;
            try
            {
                BlobData = null;
                if (AsTextBoxEditor != null)
                {
                    AsTextBoxEditor.Text = IsNumericAsTextEdit(Column.DataType) ? "0" : string.Empty;
                    AsTextBoxEditor.Watermark = string.Empty;
                }
                else if (AsCheckBoxEditor != null)
                    AsCheckBoxEditor.IsChecked = false;
                else if (AsNumericUpDownEditor != null)
                    AsNumericUpDownEditor.Value = 0;
            }
            finally
            {
                mLockChanges -= 1;
            }
        }

        /// <summary>
        /// Установить значение
        /// </summary>
        /// <param name="value"></param>
        internal void SetValue(object value)
        {
            // The runtime type of the value picks the editor. Strings and decimals go to the text
            // box, the integer and floating types go to the NumericUpDown, bool goes to the check
            // box and byte[] goes through SetBlobValue. A value of any other type only clears the
            // null flag.
            mLockChanges += 1;
            try
            {
                // The null flag empties the editor through ClearValue; the early return still
                // passes through finally, so the counter is lowered.
                if (value is DBNull)
                {
                    SetNullValue(true);
                    return;
                }

                // With false, SetNullValue leaves the editor alone; it only unchecks the box and
                // re-enables the save button before the typed value is written.
                SetNullValue(false);
                if (value is string str1)
                    AsTextBoxEditor.Text = str1;
                else if (value is int v1)
                    AsNumericUpDownEditor.Value = v1;
                else if (value is long v2)
                    AsNumericUpDownEditor.Value = v2;
                else if (value is short v3)
                    AsNumericUpDownEditor.Value = v3;
                else if (value is sbyte v4)
                    AsNumericUpDownEditor.Value = v4;
                else if (value is bool v5)
                    AsCheckBoxEditor.IsChecked = v5;
                else if (value is double v6)
                    AsNumericUpDownEditor.Value = (decimal) v6;
                else if (value is float v7)
                    AsNumericUpDownEditor.Value = (decimal) v7;
                else if (value is decimal v8)
                    AsTextBoxEditor.Text = ValueConverter.DecimalToString(v8);
                else if (value is byte[] v9)
                    SetBlobValue(v9);
            }
            finally
            {
                mLockChanges -= 1;
            }
        }

        /// <summary>
        /// The raw bytes are kept in BlobData, and GetValue returns them as they are. A 2048-byte
        /// blob leaves the text empty and shows only the length caption as a watermark. A 16-byte
        /// blob is written out as text through BlobToString.
        /// </summary>
        private void SetBlobValue(byte[] data)
        {
            mLockChanges += 1;
            BlobData = data;
            if (data.Length > 1024)
            {
                AsTextBoxEditor.Watermark = ValueConverter.GetBlobCaption(data.Length);
                AsTextBoxEditor.Text = string.Empty;
            }
            else
            {
                AsTextBoxEditor.Watermark = string.Empty;
                AsTextBoxEditor.Text = ValueConverter.BlobToString(data);
            }

            mLockChanges -= 1;
        }

        /// <summary>
        /// Установить значение Null
        /// </summary>
        /// <param name="isNull"></param>
        internal void SetNullValue(bool isNull)
        {
            // IsChecked is written only when it differs. ClearValue changes editor contents, and
            // the raised counter keeps those changes from reading as edits. The load button is not
            // touched.
            mLockChanges += 1;
            if (NullEditor.IsChecked != isNull)
                NullEditor.IsChecked = isNull;

            if (isNull)
                ClearValue();

            if (SaveBlobButton != null)
                SaveBlobButton.IsEnabled = !isNull;

            mLockChanges -= 1;
        }

        /// <summary>
        /// Получить значение
        /// </summary>
        /// <returns></returns>
        internal object GetValue()
        {
            // The null check box takes priority over the editor content. After that the column
            // type, not the editor type, decides which control is read.
            if (NullEditor.IsChecked.Value)
                return DBNull.Value;

            // Stored bytes win; once the user edits the text, TextBox_TextChanged drops BlobData
            // and the typed text is parsed instead.
            if (Column.DataType == typeof(byte[]))
                return BlobData != null ? BlobData : FieldValueParser.ParseBlob(AsTextBoxEditor.Text);

            if (Column.DataType == typeof(bool))
                return AsCheckBoxEditor.IsChecked.Value;

            if (Column.DataType == typeof(double))
                return (double) AsNumericUpDownEditor.Value;

            // The editor holds a decimal, so float values are narrowed here.
            if (Column.DataType == typeof(float))
                return (float) AsNumericUpDownEditor.Value;

            if (Column.DataType == typeof(decimal))
                return FieldValueParser.ParseDecimal(AsTextBoxEditor.Text);

            // Convert.ToInt32 on a decimal rounds half to even (2.5 gives 2) and throws
            // OverflowException outside the int range; the long, short and sbyte branches behave
            // the same way for their ranges.
            if (Column.DataType == typeof(int))
                return Convert.ToInt32(AsNumericUpDownEditor.Value);

            if (Column.DataType == typeof(long))
                return Convert.ToInt64(AsNumericUpDownEditor.Value);

            if (Column.DataType == typeof(short))
                return Convert.ToInt16(AsNumericUpDownEditor.Value);

            // String columns, and any column type not listed above, fall back to the raw text box
            // content.
            return Column.DataType == typeof(sbyte)
                ? Convert.ToSByte(AsNumericUpDownEditor.Value)
                : (object) AsTextBoxEditor.Text;
        }


        internal byte[] BlobData { get; set; }

        /// <summary>
        /// Decimal is the only numeric type edited as text, which matches the decimal-to-text path
        /// in SetValue and ParseDecimal in GetValue.
        /// </summary>
        internal static bool IsNumericAsTextEdit(Type dataType)
        {
            return dataType == typeof(decimal);
        }

        /// <summary>
        /// Set enabled state
        /// </summary>
        /// <param name="enabled"></param>
        internal void SetEnabled(bool enabled)
        {
            // Turns the blob buttons on or off together with the editor, whenever those buttons
            // exist.
            Editor.IsEnabled = enabled;
            NullEditor.IsEnabled = enabled;
            if (SaveBlobButton != null)
                SaveBlobButton.IsEnabled = enabled;
            if (LoadBlobButton != null)
                LoadBlobButton.IsEnabled = enabled;
        }
        #endregion


        #region Обработчики событий

        private void NumericUpDown_ValueChanged(object sender,
            Avalonia.Controls.NumericUpDownValueChangedEventArgs e)
        {
            // Value changes made while the counter is raised come from SetValue or ClearValue and
            // are ignored.
            if (mLockChanges == 0)
                DoValueChanged();
        }

        private void CheckBox_Click(object sender, Avalonia.Interactivity.RoutedEventArgs e)
        {
            // Same guard as the NumericUpDown handler: only clicks made at counter zero count as
            // edits.
            if (mLockChanges == 0)
                DoValueChanged();
        }

        private void TextBox_TextChanged(TextBox textBox, string value)
        {
            if (mLockChanges == 0)
            {
                // Typed text supersedes the stored bytes, so GetValue parses the text rather than
                // returning stale data.
                if (Column.DataType == typeof(byte[]))
                    BlobData = null;
                DoValueChanged();
            }
        }

        private void DoValueChanged()
        {
            // Editing a value while the field is marked null implicitly unmarks it, and this
            // happens before listeners are notified.
            if (NullEditor.IsChecked.Value)
                SetNullValue(false);

            OnValueChanged?.Invoke(this);
        }

        private void NullEditor_Click(object sender, RoutedEventArgs e)
        {
            if (mLockChanges != 0)
                return;
            // Checking the box clears the editor; unchecking only re-enables the save button and
            // keeps the current editor content. Listeners are told in both cases.
            SetNullValue(NullEditor.IsChecked.Value);
            OnValueChanged?.Invoke(this);
        }

        internal event CardFieldValueChangedHandler OnValueChanged;

        /// <summary>
        /// Признак того, что в данный момент обновляется значение программно
        /// </summary>
        internal bool IsChangesLocked => mLockChanges != 0;

        #endregion
    }
}
