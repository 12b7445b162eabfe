/*
 * Prepares data set rows for display in a grid. VisualDataSet turns raw value arrays into
 * VisualRow objects in an observable collection, keeping only values of the types the editors
 * handle. CreateRow builds an all-null row sized to the column count. VisualRow reports a change
 * only when its whole Values array is replaced.
 */
using System;
using System.Collections.ObjectModel;
using System.ComponentModel;
using System.Reflection;
using ALRATO.CassanrdraUtils;
using ALRATO.CassanrdraUtils.Data;

namespace Cassandra.AvaloniaUI.DataEditor
{
    /// <summary>
    /// Визуальный набор данных
    /// </summary>
    internal class VisualDataSet
    {
        private readonly CassandraDataSet mDataSet;

        internal VisualDataSet(CassandraDataSet dataSet)
        {
            // The data set supplies the column count used by GetValues and CreateRow, so it is
            // required.
            mDataSet = dataSet ?? throw new ArgumentNullException(nameof(dataSet));
            Rows = new ObservableCollection<VisualRow>();
        }

        /// <summary>
        /// Appends to Rows without clearing them; each added row raises its own collection change
        /// notification.
        /// </summary>
        internal void AddRows(System.Collections.Generic.IEnumerable<object[]> dataSetRows)
        {
            if (dataSetRows == null)
                throw new ArgumentNullException(nameof(dataSetRows));

            foreach (var dataSetRowValues in dataSetRows)
            {
                object[] visualValues = GetValues(dataSetRowValues);
                Rows.Add(new VisualRow(visualValues));
            }
        }

        /// <summary>
        /// The new row is not added to Rows. For three columns its values are [DBNull, DBNull,
        /// DBNull], the same marker GetValue returns for a null field.
        /// </summary>
        internal VisualRow CreateRow()
        {
            object[] rowValues = new object[mDataSet.Columns.Count];
            for (int i = 0; i < mDataSet.Columns.Count; i++)
                rowValues[i] = DBNull.Value;
            return new VisualRow(rowValues);
        }

        private object[] GetValues(object[] rowValues)
        {
            object[] visualValues = new object[rowValues.Length];

            // The loop runs over the data set's columns while the array is sized by the row. A row
            // must therefore have at least as many values as there are columns. Values of unlisted
            // types stay null.
            for (int i = 0; i < mDataSet.Columns.Count; i++)
            {
                var value = rowValues[i];

                // These are the same types that CardField.SetValue dispatches on.
                if (value is decimal || value is int || value is long || value is short
                                      || value is sbyte || value is bool || value is DBNull
                                      || value is string || value is byte[] || value is float || value is double)
                    visualValues[i] = value;
            }

            return visualValues;
        }

        internal ObservableCollection<VisualRow> Rows { get; }
    }

    /// <summary>
    /// Визуальная строка
    /// </summary>
    [Obfuscation(Exclude = true, ApplyToMembers = true)]
    internal class VisualRow : INotifyPropertyChanged
    {
        private object[] mValues;

        internal VisualRow(object[] visualValues)
        {
            // The array reference is stored as given.
            mValues = visualValues;
        }

        public object[] Values
        {
            get => mValues;
            // Only replacing the whole array notifies binding; writing to a single element of
            // Values raises no PropertyChanged.
            set
            {
                mValues = value;
                PropertyChanged?.Invoke(this, new PropertyChangedEventArgs(nameof(Values)));
            }
        }

        public event PropertyChangedEventHandler PropertyChanged;
    }
}
