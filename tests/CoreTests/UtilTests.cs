/*
 * Checks small shared helpers by example. It covers the CSV reader, dequoting, formatting of
 * sizes, durations and text, byte-order-mark detection and version parsing. It also covers the DI
 * container: per-call, named, singleton and instance registrations, and constructor injection.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Net;
using System.Text;
using ALRATO.DI;
using ALRATO.Utils;
using Xunit;

namespace CoreTests;

public class UtilTests
{
	[Fact]
	public void CsvReaderReadsQuotedAndMultiLineFields()
	{
		// Inside quotes a doubled quote stands for one quote, and a newline stays part of the
		// field. The blank line reads as an empty row, and the end of the data gives null.
		var data = new MemoryStream(Encoding.UTF8.GetBytes("a,\"b,c\",\"d\"\"e\",\"\"\"\"\n,\"multi\nline\",\n\nx;y"));
		var reader = new CsvReader(data, Encoding.UTF8);
		Assert.Equal(new[] { "a", "b,c", "d\"e", "\"" }, reader.ReadRow());
		Assert.Equal(new[] { "", "multi\nline", "" }, reader.ReadRow());
		Assert.Equal(2, reader.CurrentRowIndex);
		Assert.Empty(reader.ReadRow());
		// The delimiter can be changed between rows, and the next read uses the new one.
		reader.ColDelimiter = ';';
		Assert.Equal(new[] { "x", "y" }, reader.ReadRow());
		Assert.Null(reader.ReadRow());
	}

	[Theory]
	[InlineData("\"\"\"\"", "\"")]
	[InlineData("\"\"", "")]
	[InlineData("\"", "\"")]
	[InlineData("a\"\"b", "a\"\"b")]
	public void DequoteString(string text, string expected)
	{
		// Only text that both starts and ends with the quote is dequoted, with inner doubled
		// quotes halved. A lone quote is left as it is, and a""b, which is not wrapped, keeps its
		// doubled quotes.
		Assert.Equal(expected, StringUtil.DequoteString(text, '"'));
	}

	[Fact]
	public void EnableAnySSLSetsTheTlsProtocols()
	{
		// ServicePointManager.SecurityProtocol is a process-wide setting, so this call affects
		// every later connection in the same process.
		SSLUtil.EnableAnySSL();
		Assert.True(ServicePointManager.SecurityProtocol.HasFlag(SecurityProtocolType.Tls12));
	}

	[Theory]
	[InlineData(999, "999")]
	[InlineData(1500, "1.5KB")]
	[InlineData(2345678, "2.35MB")]
	[InlineData(3000000000, "3GB")]
	public void SizeToStr(long size, string expected)
	{
		// Sizes below 1000 are printed bare. Above that, the units are KB, MB and GB in steps of
		// 1000 rather than 1024, with at most two decimals: 2345678 becomes 2.35MB.
		Assert.Equal(expected, StringUtil.SizeToStr(size));
	}

	[Theory]
	[InlineData(250, "0.250 s")]
	[InlineData(1500, "1.5 s")]
	[InlineData(3723400, "1 hours 2 min 3 s")]
	[InlineData(90000000, "1 days 1 hours 0 min")]
	public void MillisecondsToStr(long ms, string expected)
	{
		// The culture is fixed so the decimal separator is a dot; this setting changes the culture
		// of the current thread.
		CultureInfo.CurrentCulture = CultureInfo.InvariantCulture;
		// Below one second three decimals are shown. From an hour on, the smallest unit is
		// dropped: 3723400 ms is 1 h 2 min 3.4 s and prints as 3 s, and 90000000 ms is 25 h and
		// prints as 1 day 1 hour 0 min.
		Assert.Equal(expected, StringUtil.MillisecondsToStr(ms));
	}

	[Fact]
	public void TextHelpers()
	{
		// Empty text has 0 lines. A trailing newline starts an empty line that is counted, so
		// a\r\nb\n has 3.
		Assert.Equal(new[] { 0, 1, 3 }, new[] { StringUtil.GetTextLinesCount(""), StringUtil.GetTextLinesCount("a"), StringUtil.GetTextLinesCount("a\r\nb\n") });
		// Line breaks of either kind are rewritten as Environment.NewLine.
		Assert.Equal("  a" + Environment.NewLine + "  b", StringUtil.IndentText("a\r\nb", 2));
		// The newline becomes a space, giving "a bcdefg" of 8 characters. That is cut to 3
		// characters plus three dots, so the result including the dots is 6 characters long.
		Assert.Equal("a b...", StringUtil.TruncDotString("a\nbcdefg", 6));
		Assert.Equal("Ab Cd", StringUtil.CapitalizeFirstLetters("ab cd"));
		Assert.Equal(-1, StringUtil.ParseIntInvariantDef("x", -1));
		Assert.Equal("'a''b'", StringUtil.QuoteStringSingle("a'b"));
	}

	[Theory]
	[InlineData(new byte[] { 0xEF, 0xBB, 0xBF, 0x41 }, "utf-8")]
	[InlineData(new byte[] { 0xFF, 0xFE, 0x41, 0x00 }, "utf-16")]
	[InlineData(new byte[] { 0xFF, 0xFE, 0x00, 0x00 }, "utf-32")]
	[InlineData(new byte[] { 0xFE, 0xFF, 0x00, 0x41 }, "utf-16BE")]
	[InlineData(new byte[] { 0x00, 0x00, 0xFE, 0xFF }, "utf-32BE")]
	[InlineData(new byte[] { 0x41, 0x42 }, "us-ascii")]
	public void GetFileEncodingByBom(byte[] bytes, string expected)
	{
		// A real temporary file is needed because the helper takes a path, and the finally block
		// deletes it even when the assertion fails.
		string path = Path.GetTempFileName();
		try
		{
			File.WriteAllBytes(path, bytes);
			Assert.Equal(expected, StringUtil.GetFileEncodingByBom(path).WebName);
		}
		finally
		{
			File.Delete(path);
		}
	}

	[Theory]
	[InlineData("3.4.5", "3.4.5")]
	[InlineData("3.4", "3.4")]
	[InlineData("3.4.0.7", "3.4.0.7")]
	public void GetVersionStr(string version, string expected)
	{
		// Only the parts the Version actually has are printed, so a zero build before a revision
		// still appears.
		Assert.Equal(expected, CommonUtil.GetVersionStr(new Version(version)));
	}

	[Fact]
	public void ParseVersionStopsAtFirstBadPart()
	{
		// Parsing stops at the first part that is not a number, and the missing parts become 0, so
		// the trailing 4 is ignored.
		Assert.Equal(new Version(1, 2, 0, 0), CommonUtil.ParseVersion("1.2.x.4"));
		Assert.Equal("3.11.4", CommonUtil.GetVersionStr(CommonUtil.ParseVersion("3.11.4")));
	}

	/// <summary>
	/// Service implements both interfaces so that one registration can answer for either. Consumer
	/// takes its dependency through its constructor.
	/// </summary>
	public interface IService { }
	public interface IOther { }
	public class Service : IService, IOther { }
	public class OtherService : IService { }
	public class Consumer
	{
		public Consumer(IService service) { Service = service; }
		public IService Service { get; }
	}

	[Fact]
	public void DIContainerRegistersAndResolves()
	{
		IDIContainer container = new DIContainer();
		container.RegisterType<IService, Service>();
		container.RegisterType<IService, OtherService>("other");
		// The unnamed registration is kept apart from the named one, and each Resolve builds a new
		// object.
		Assert.IsType<Service>(container.Resolve<IService>());
		Assert.NotSame(container.Resolve<IService>(), container.Resolve<IService>());
		Assert.IsType<OtherService>(container.Resolve<IService>("other"));
		// Consumer is not registered. The container builds it through its constructor and resolves
		// IService for it.
		Assert.IsType<Service>(container.Resolve<Consumer>().Service);
		// IOther has no registration of its own, so resolving it fails.
		Assert.ThrowsAny<Exception>(() => container.Resolve<IOther>());
	}

	[Fact]
	public void DIContainerKeepsSingletonsAndInstances()
	{
		IDIContainer container = new DIContainer();
		// A single registration covers IService, IOther and Service, and each of these gives the
		// same object on every Resolve.
		container.RegisterTypeSingleton<IService, IOther, Service>();
		Assert.Same(container.Resolve<IService>(), container.Resolve<IService>());
		Assert.Same(container.Resolve<IOther>(), container.Resolve<IOther>());
		Assert.Same(container.Resolve<Service>(), container.Resolve<Service>());

		var instance = new OtherService();
		// The instance registered later replaces the singleton for IService, and constructor
		// injection uses it too.
		container.RegisterInstance<IService>(instance);
		Assert.Same(instance, container.Resolve<IService>());
		Assert.Same(instance, container.Resolve<Consumer>().Service);

		var single = new DIContainer();
		single.RegisterTypeSingleton<IService, Service>();
		Assert.Same(single.Resolve<IService>(), single.Resolve<IService>());
		// RegisterInstance with an explicit concrete type keeps that one object as the answer for
		// IOther.
		single.RegisterInstance<IOther, Service>(new Service());
		Assert.Same(single.Resolve<IOther>(), single.Resolve<IOther>());
	}
}
