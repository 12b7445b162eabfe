/*
 * Lists the CQL data types this library tells apart, including collections, user types, tuples and
 * the point, linestring and polygon shapes.
 */
namespace ALRATO.CassanrdraUtils
{
	public enum CassandraBuiltInType
	{
		Ascii,
		Bigint,
		Blob,
		Boolean,
		Counter,
		Decimal,
		Double,
		Float,
		Int,
		Text,
		Timestamp,
		Uuid,
		Varchar,
		Varint,
		Timeuuid,
		Inet,
		List,
		Map,
		Set,
		UserType,
		Tuple,
		Smallint,
		Tinyint,
		Date,
		Time,
		Custom,
		Duration,
		Point,
		LineString,
		Polygon
	}
}
