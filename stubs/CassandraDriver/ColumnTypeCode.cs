// Stand-in for the Cassandra C# driver, which no registry here serves: only the members the code calls.
namespace Cassandra
{
    public enum ColumnTypeCode
    {
        Custom, Ascii, Bigint, Blob, Boolean, Counter, Decimal, Double, Float, Int, Text, Timestamp, Uuid,
        Varchar, Varint, Timeuuid, Inet, Date, Time, SmallInt, TinyInt, Duration, List, Map, Set, Udt, Tuple
    }
}
