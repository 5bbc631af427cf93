/*
 * Covers Date output in each DateFormat, where unknown fields are left out, as well as durations
 * and years below one. The tests also read ISO, readable and duration text, turn out-of-range
 * fields into unknowns, and check DateDiff, hash round trips, comparison, clearing and year
 * bounds. MinYear and MaxYear are static, so tests that change them restore them in finally, and
 * AssemblyInfo turns off parallel runs.
 */
using System;
using Augmentation.Authorities.DateAuthority;
using Xunit;

namespace Augmentation.Tests
{
	/// <summary>
	/// Work with dates and durations.
	/// </summary>
	public class DateTests
	{
		[Fact]
		public void WritesEachFormat()
		{
			Date date = new Date(1850, 3, 5, 10, 30, 15);
			Assert.Equal("18500305T103015", date.ToString(DateFormat.Iso8601));
			Assert.Equal("1850-03-05T10:30:15", date.ToString(DateFormat.Iso8601Readable));
			Assert.Equal("1850-03-05", date.ToString(DateFormat.Iso8601Date));
			Assert.Equal("Year=1850, Month=March, Day=5, Hours=10, Minutes=30, Seconds=15", date.ToString(DateFormat.Long));
			Assert.Equal("1850-03-05T10:30:15", date.ToString());
			// Assert.Throws matches the exact type, so an unknown format value such as 9 must
			// throw a plain Exception.
			Assert.Throws<Exception>(() => date.ToString((DateFormat)9));
		}

		[Fact]
		public void WritesOnlyTheFieldsThatAreKnown()
		{
			// With month 0 unknown, both ISO forms stop at the year and go on to the time, while
			// the Long form still lists Day=5.
			Date noMonth = new Date(1850, 0, 5, 10);
			Assert.Equal("1850T10", noMonth.ToString(DateFormat.Iso8601));
			Assert.Equal("1850T10", noMonth.ToString(DateFormat.Iso8601Readable));
			Assert.Equal("Year=1850, Day=5, Hours=10", noMonth.ToString(DateFormat.Long));
			Assert.Equal("", Date.Unknown.ToString(DateFormat.Long));
		}

		[Fact]
		public void WritesDurationsAndYearsBelowOne()
		{
			// The arguments are an unknown year, 2 months, 0 days, 4 hours and 5 minutes, giving
			// P2MT4H5M with zero fields left out; a duration with nothing set prints only "P".
			Date duration = new Date(Date.UnknownYear, 2, 0, 4, 5, true);
			Assert.True(duration.IsDuration);
			Assert.Equal("P2MT4H5M", duration.ToString());
			Assert.Equal("P", new Date(0, 0, true).ToString());

			short minYear = Date.MinYear;
			try
			{
				// Years below one print as one less: 0 becomes -0001 and -5 becomes -0006; MinYear
				// is lowered first so these years are valid.
				Date.MinYear = -100;
				Assert.Equal("-0001", new Date(0).ToString(DateFormat.Iso8601Date));
				Assert.Equal("-0006-03", new Date(-5, 3).ToString(DateFormat.Iso8601Readable));
			}
			finally
			{
				Date.MinYear = minYear;
			}
		}

		/// <summary>
		/// Reading stops at the first character that cannot continue the date, so " 1850.03/note "
		/// gives 1850-03. 0999-13-05 gives nothing, and the seconds "06" print as 6.
		/// </summary>
		[Theory]
		[InlineData("1850-03-05T10:30:15", DateFormat.Iso8601, "1850-03-05T10:30:15")]
		[InlineData("18500305 1030", DateFormat.Iso8601Readable, "1850-03-05T10:30")]
		[InlineData(" 1850.03/note ", DateFormat.Iso8601, "1850-03")]
		[InlineData("0999-13-05", DateFormat.Iso8601, "")]
		[InlineData("P2M3DT4H5M06S", DateFormat.Iso8601Duration, "P2M3DT4H5M6S")]
		[InlineData("p1Y", DateFormat.Iso8601Duration, "P1Y")]
		[InlineData("PT5S", DateFormat.Iso8601Duration, "PT5S")]
		public void ReadsIsoReadableAndDurationText(string text, DateFormat format, string expected)
		{
			Assert.Equal(expected, new Date(text, format).ToString());
		}

		[Fact]
		public void ReadingRejectsOtherFormatsAndText()
		{
			// Iso8601Date cannot be read and throws a plain Exception; text that does not fit the
			// chosen format throws ArgumentException.
			Assert.Throws<Exception>(() => new Date("1850-03-05", DateFormat.Iso8601Date));
			Assert.Throws<ArgumentException>(() => new Date("5 March 1850", DateFormat.Iso8601));
			Assert.Throws<ArgumentException>(() => new Date("1850-03-05", DateFormat.Iso8601Duration));
		}

		[Fact]
		public void FieldsOutOfRangeBecomeUnknown()
		{
			// Each field out of range becomes its unknown value; the Month setter leaves 3 in
			// place when given 13, while Day 6 is taken.
			Date date = new Date(3000, 13, 32, 24, 60, 60);
			Assert.Equal((Date.UnknownYear, Date.UnknownMonth, Date.UnknownDay), (date.Year, date.Month, date.Day));
			Assert.Equal((Date.UnknownHours, Date.UnknownMinutes, Date.UnknownSeconds), (date.Hours, date.Minutes, date.Seconds));
			date = new Date(1850, 3, 5);
			date.Month = 13;
			date.Day = 6;
			Assert.Equal("1850-03-06", date.ToString());
		}

		[Fact]
		public void DateDiffGivesTheDurationBetweenTwoDatesOfOneKind()
		{
			Date earlier = new Date(1850, 3, 5, 10);
			Date later = new Date(1850, 3, 6, 11);
			// The order of the arguments does not change the result; two durations subtract as
			// well (3 months minus 2 is P1M), but a date against a duration throws.
			Assert.Equal("P1DT1H", Date.DateDiff(earlier, later).ToString());
			Assert.Equal("P1DT1H", Date.DateDiff(later, earlier).ToString());
			Assert.Equal("P1Y", Date.DateDiff(new Date(1851, 3, 5), new Date(1850, 3, 5)).ToString());
			Assert.Equal("P1M", Date.DateDiff(new Date(Date.UnknownYear, 3, true), new Date(Date.UnknownYear, 2, true)).ToString());
			Assert.Throws<Exception>(() => Date.DateDiff(earlier, new Date(1, true)));
		}

		[Fact]
		public void HashAndDateFromHashAgree()
		{
			Date date = new Date(1850, 3, 5, 10, 30, 15);
			// GetHash rebuilds the same date; 90061 seconds is 86400 + 3600 + 60 + 1, so one day,
			// hour, minute and second.
			Date copy = new Date(date.GetHash());
			Assert.Equal("1850-03-05T10:30:15", copy.ToString());
			Assert.Equal("P1DT1H1M1S", new Date(90061d, true).ToString());
			Assert.Throws<NotSupportedException>(() => date.GetHashCode());
		}

		[Fact]
		public void ComparesByHashWithUnknownTimeAsMidnight()
		{
			// Unknown time compares as midnight; a date with an unknown day sorts before
			// 1850-03-05, so CompareTo gives 1.
			Date date = new Date(1850, 3, 5);
			Assert.True(date.Equals(new Date(1850, 3, 5, 0, 0, 0)));
			Assert.False(date.Equals(new Date(1850, 3, 6)));
			Assert.Equal(0, date.CompareTo(new Date(1850, 3, 5, 0)));
			Assert.Equal(-1, date.CompareTo(new Date(1850, 3, 6)));
			Assert.Equal(1, date.CompareTo(new Date(1850, 3)));
			Assert.Equal(-1, new Date(Date.UnknownYear, 3).CompareTo(new Date(Date.UnknownYear, 4)));
			Assert.Equal(date, (Date)date.Clone());
		}

		[Fact]
		public void ClearDateAndClearTimeEmptyTheirHalves()
		{
			Date date = new Date(1850, 3, 5, 10, 30, 15);
			date.ClearTime();
			Assert.Equal("1850-03-05", date.ToString());
			date = new Date(1850, 3, 5, 10, 30, 15);
			date.ClearDate();
			Assert.Equal("T10:30:15", date.ToString());
		}

		[Fact]
		public void MinYearAndMaxYearBoundWhatIsValid()
		{
			short minYear = Date.MinYear, maxYear = Date.MaxYear;
			try
			{
				// 999 is below the default MinYear and becomes unknown; after the bounds change,
				// 999 is valid and 1901 is not. A two-digit 99 is read as 1899, not 1999, which is
				// above MaxYear 1900.
				Assert.Equal(Date.UnknownYear, new Date(999).Year);
				Date.MinYear = 900;
				Date.MaxYear = 1900;
				Assert.Equal(999, new Date(999).Year);
				Assert.Equal(Date.UnknownYear, new Date(1901).Year);
				Assert.True(Date.IsValidYear(1900d));
				Assert.False(Date.IsValidYear(1901d));
				Assert.Equal("1899-03-05", new DateParser().ParseInvariant("5 March 99").ToString());
			}
			finally
			{
				Date.MinYear = minYear;
				Date.MaxYear = maxYear;
			}
		}
	}
}
