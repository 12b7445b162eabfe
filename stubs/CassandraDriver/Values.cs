// Stand-in for the Cassandra C# driver, which no registry here serves: only the members the code calls.
using System.Collections.Generic;
using System.Globalization;

namespace Cassandra
{
    public class LocalDate
    {
        public LocalDate(int year, int month, int day)
        {
            Year = year;
            Month = month;
            Day = day;
        }

        public int Year { get; }
        public int Month { get; }
        public int Day { get; }

        public override string ToString() => string.Format(CultureInfo.InvariantCulture, "{0:0000}-{1:00}-{2:00}", Year, Month, Day);
    }

    public class LocalTime
    {
        public LocalTime(int hour, int minute, int second, int nanoseconds)
        {
            Hour = hour;
            Minute = minute;
            Second = second;
            Nanoseconds = nanoseconds;
        }

        public int Hour { get; }
        public int Minute { get; }
        public int Second { get; }
        public int Nanoseconds { get; }

        public override string ToString()
        {
            string text = string.Format(CultureInfo.InvariantCulture, "{0:00}:{1:00}:{2:00}", Hour, Minute, Second);
            return Nanoseconds == 0 ? text : text + "." + Nanoseconds.ToString("000000000", CultureInfo.InvariantCulture).TrimEnd('0');
        }
    }

    public class Duration
    {
        public Duration(int months, int days, long nanoseconds)
        {
            Months = months;
            Days = days;
            Nanoseconds = nanoseconds;
        }

        public int Months { get; }
        public int Days { get; }
        public long Nanoseconds { get; }

        /// <summary>A CQL duration literal, e.g. 1mo2d3ns; zero is 0s.</summary>
        public override string ToString()
        {
            if (Months == 0 && Days == 0 && Nanoseconds == 0)
                return "0s";
            string sign = Months < 0 || Days < 0 || Nanoseconds < 0 ? "-" : "";
            // Each field is written whole, as in 14mo or 3600000000000ns; the driver's Duration
            // instead splits these into larger units such as years, hours, minutes and seconds.
            return sign + Part(System.Math.Abs((long)Months), "mo") + Part(System.Math.Abs((long)Days), "d") + Part(System.Math.Abs(Nanoseconds), "ns");
        }

        private static string Part(long value, string unit) => value == 0 ? "" : value.ToString(CultureInfo.InvariantCulture) + unit;
    }

    public class UdtData
    {
        public int Count => Values.Count;
        public IList<object> Values { get; set; } = new List<object>();
        public IList<ColumnTypeCode> ValueTypeCodes { get; set; } = new List<ColumnTypeCode>();
        public IList<IColumnInfo> ValueColumnInfos { get; set; } = new List<IColumnInfo>();
        public IList<string> Names { get; set; } = new List<string>();
    }

    public class TupleData
    {
        public int Count => Values.Count;
        public IList<object> Values { get; set; } = new List<object>();
        public IList<ColumnTypeCode> ValueTypeCodes { get; set; } = new List<ColumnTypeCode>();
        public IList<IColumnInfo> ValueColumnInfos { get; set; } = new List<IColumnInfo>();
    }
}
