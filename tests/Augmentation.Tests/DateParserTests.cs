/*
 * Exercises DateParser with its embedded date authority across many cases. These are invariant
 * reading of many written forms, swapping when a day cannot be a month, culture-ordered and
 * format-driven reading, and culture date expressions. They also cover collecting years, part
 * parsers and two-digit-year helpers. Results are compared as ISO 8601 date text, where an unknown
 * date gives an empty string.
 */
using System.Collections.Generic;
using System.Globalization;
using Augmentation.Authorities.DateAuthority;
using Xunit;

namespace Augmentation.Tests
{
	/// <summary>
	/// Read dates from text with DateParser and its embedded date authority.
	/// </summary>
	public class DateParserTests
	{
		/// <summary>
		/// xUnit makes a new instance for each test, so each test gets its own parser.
		/// </summary>
		private readonly DateParser parser = new DateParser();

		private static string Iso(Date date)
		{
			return date.ToString(DateFormat.Iso8601Date);
		}

		[Fact]
		public void ReadsDayMonthNameAndYear()
		{
			Assert.Equal("1850-03-05", Iso(parser.ParseInvariant("5 March 1850")));
		}

		[Theory]
		[InlineData("1850-03-05", "1850-03-05")]
		[InlineData("18500305", "1850-03-05")]
		[InlineData("1850 03", "1850-03")]
		[InlineData("05/03/1850", "1850-03-05")]
		[InlineData("5.3.1850", "1850-03-05")]
		[InlineData("5Mar1850", "1850-03-05")]
		[InlineData("22Sep1850", "1850-09-22")]
		[InlineData("March 5, 1850", "1850-03-05")]
		[InlineData("5th of March 1850", "1850-03-05")]
		[InlineData("twenty-first of Sept 1850", "1850-09-21")]
		[InlineData("Tuesday, the 5th of mar. 1850", "1850-03-05")]
		[InlineData("born c1850", "1850")]
		[InlineData("5 Jany 50", "1950-01-05")]
		[InlineData("no date here", "")]
		public void ParseInvariantReadsEachForm(string text, string expected)
		{
			// The swap flag stays false for every form here, including 05/03/1850 read day first.
			Date date = parser.ParseInvariant(text, out bool swap);
			Assert.Equal(expected, Iso(date));
			Assert.False(swap);
		}

		/// <summary>
		/// 25 cannot be a month, so the text is read month first and swap reports the exchange.
		/// </summary>
		[Theory]
		[InlineData("03/25/1850")]
		[InlineData("3 25, 1850")]
		public void DayThatCannotBeAMonthIsSwapped(string text)
		{
			Date date = parser.ParseInvariant(text, out bool swap);
			Assert.Equal("1850-03-25", Iso(date));
			Assert.True(swap);
		}

		/// <summary>
		/// "5 3" has no year, so the month and day are compared directly: en-US reads month first
		/// (05-03), en-GB day first (03-05); a month name wins over en-GB's order.
		/// </summary>
		[Theory]
		[InlineData("03/05/1850", "en-US", "1850-03-05")]
		[InlineData("03/05/1850", "en-GB", "1850-05-03")]
		[InlineData("5 3", "en-US", "05-03")]
		[InlineData("5 3", "en-GB", "03-05")]
		[InlineData("March 5, 1850 in Springfield", "en-GB", "1850-03-05")]
		public void ParseCultureFollowsTheCulturesOrder(string text, string culture, string expected)
		{
			Date date = parser.ParseCulture(text, new CultureInfo(culture));
			// With an unknown year the month-day text is built from the fields instead of the ISO
			// form.
			string monthDay = date.Month.ToString("00") + "-" + date.Day.ToString("00");
			Assert.Equal(expected, date.Year == Date.UnknownYear ? monthDay : Iso(date));
		}

		/// <summary>
		/// "5 March 1850" does not fit yyyyMMdd, yet still gives the date through the invariant
		/// fallback.
		/// </summary>
		[Theory]
		[InlineData("1850.03.05", "yyyy.MM.dd")]
		[InlineData("5/3/1850", "d/M/y")]
		[InlineData("03/05/1850", "MM/dd/yy")]
		[InlineData("5 March 1850", "yyyyMMdd")]
		public void ParseFormatTriesTheFormatThenFourDigitYearsThenInvariant(string text, string format)
		{
			Assert.Equal("1850-03-05", Iso(parser.ParseFormat(text, format)));
		}

		[Fact]
		public void ParseInvariantWithCultureExpressionReadsMonthFirst()
		{
			DateAuthority authority = new DateAuthority(new CultureInfo("en-US"), new System.IO.MemoryStream(DateAuthorityTests.Xml("en")));
			// The en expression reads 3/25 month first, still reads 25/3/1850, and gives an
			// unknown date for the two-digit year 18.
			Assert.Equal("1850-03-25", Iso(parser.ParseInvariant("3/25/1850", authority.PrimaryCulture.DateExpression)));
			Assert.Equal("1850-03-25", Iso(parser.ParseInvariant("25/3/1850", authority.PrimaryCulture.DateExpression)));
			Assert.Equal("", Iso(parser.ParseInvariant("3/25/18", authority.PrimaryCulture.DateExpression)));
		}

		[Fact]
		public void ParseYearsInvariantAddsEachYearOnce()
		{
			// 1872 was already in the list and stays first; 1850 appears twice but is added once,
			// and c1890 adds 1890.
			List<short> years = new List<short> { 1872 };
			parser.ParseYearsInvariant("born 1850, married 1872, widowed c1890, died 1850 aged 40", years);
			Assert.Equal(new short[] { 1872, 1850, 1890 }, years);
		}

		[Fact]
		public void PartsAndYearsAreReadAlone()
		{
			Assert.Equal(5, parser.ParseDayInvariant("FIFTH").Value);
			Assert.Null(parser.ParseDayInvariant("March"));
			Assert.Equal(9, parser.ParseMonthInvariant("sept").Value);
			Assert.Equal(30, parser.ParseMonthInvariant("sept").Days);
			Assert.Null(parser.ParseMonthInvariant("fifth"));
			// A "C" prefix is accepted; a leading minus, 999 (below the default MinYear) and empty
			// text give UnknownYear.
			Assert.Equal(1850, parser.ParseYearInvariant("C1850"));
			Assert.Equal(Date.UnknownYear, parser.ParseYearInvariant("-1850"));
			Assert.Equal(Date.UnknownYear, parser.ParseYearInvariant("999"));
			Assert.Equal(Date.UnknownYear, parser.ParseYearInvariant(""));
		}

		[Theory]
		[InlineData("7", true, "07")]
		[InlineData("50", true, "50")]
		[InlineData("'50", true, "50")]
		[InlineData("x5", false, "x5")]
		[InlineData("1850", false, "1850")]
		public void TwoDigitYears(string text, bool isTwoDigit, string twoDigits)
		{
			// A leading apostrophe is accepted and one digit is padded to "07"; text that is not a
			// two-digit year comes back unchanged.
			Assert.Equal(isTwoDigit, DateParser.IsTwoDigitYear(text));
			Assert.Equal(twoDigits, DateParser.GetTwoDigitYear(text));
		}

		[Fact]
		public void SeparatorsAreSpaceDotHyphenAndSlash()
		{
			Assert.All(" .-/", c => Assert.True(DateParser.IsValidSeparator(c)));
			Assert.All(",:_\\", c => Assert.False(DateParser.IsValidSeparator(c)));
		}
	}
}
