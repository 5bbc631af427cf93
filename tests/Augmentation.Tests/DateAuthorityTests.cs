/*
 * Builds date-authority XML in memory and loads it from a temporary file or a MemoryStream. The
 * tests check culture order, the choice of primary culture, the errors for bad cultures and
 * case-blind term lookup. Xml is also used by DateParserTests to build an authority whose primary
 * culture has a date expression.
 */
using System;
using System.Globalization;
using System.IO;
using System.Linq;
using System.Text;
using Augmentation.Authorities.DateAuthority;
using Xunit;

namespace Augmentation.Tests
{
	/// <summary>
	/// Load a date authority from a file or a stream and choose its primary culture.
	/// </summary>
	public class DateAuthorityTests
	{
		/// <summary>
		/// A date authority holding the given cultures, each with March, its fifth day and Sunday.
		/// </summary>
		internal static byte[] Xml(params string[] cultureIds)
		{
			// Every culture gets the same entries: day of month 5, Sunday as weekday 1, and March
			// with two variant spellings, so the tests tell cultures apart only by id.
			StringBuilder xml = new StringBuilder("<date_authority>");
			foreach (string id in cultureIds)
			{
				xml.Append("<culture id=\"" + id + "\">")
					.Append("<day_of_month><day index=\"5\" name=\"fifth\" abbreviation=\"5th\" /></day_of_month>")
					.Append("<day_of_week><day index=\"1\" name=\"Sunday\" abbreviation=\"Sun\" /></day_of_week>")
					.Append("<month_of_year><month index=\"3\" name=\"March\" abbreviation=\"Mar\" variants=\"Mch|Marz\" days=\"31\" /></month_of_year>")
					.Append("<year_words>year</year_words></culture>");
			}
			return Encoding.UTF8.GetBytes(xml.Append("</date_authority>").ToString());
		}

		[Fact]
		public void LoadsFromAFileAndPicksTheNamedCulture()
		{
			// The temporary file is deleted in finally, so it goes even when an assertion fails.
			string file = Path.GetTempFileName();
			try
			{
				File.WriteAllBytes(file, Xml("en", "de"));
				DateAuthority authority = new DateAuthority(new CultureInfo("de"), file);
				Assert.Equal(new[] { "en", "de" }, authority.Cultures.Select(c => c.Id));
				Assert.Equal("de", authority.PrimaryCulture.Id);
			}
			finally
			{
				File.Delete(file);
			}
		}

		[Fact]
		public void SpecificCultureFallsBackToItsLanguageAndCompilesItsDateExpression()
		{
			// en-US is not listed, so its language "en" is chosen; only the primary culture gets a
			// compiled DateExpression, leaving "de" at index 0 with null.
			DateAuthority authority = new DateAuthority(new CultureInfo("en-US"), new MemoryStream(Xml("de", "en")));
			Assert.Equal("en", authority.PrimaryCulture.Id);
			Assert.Matches(authority.PrimaryCulture.DateExpression, "3/25/1850");
			Assert.Null(authority.Cultures[0].DateExpression);
		}

		[Fact]
		public void ErrorsForAmbiguousMissingOrWrongCultures()
		{
			// Two cultures of the en language make en-US ambiguous (ArgumentException); no culture
			// for fr throws InvalidOperationException, and a failed SetPrimaryCulture leaves "en"
			// as primary.
			Assert.Throws<ArgumentException>(() => new DateAuthority(new CultureInfo("en-US"), new MemoryStream(Xml("en-GB", "en-AU"))));
			Assert.Throws<InvalidOperationException>(() => new DateAuthority(new CultureInfo("fr"), new MemoryStream(Xml("en"))));
			DateAuthority authority = new DateAuthority(new CultureInfo("en"), new MemoryStream(Xml("en", "de")));
			Assert.Throws<InvalidOperationException>(() => authority.SetPrimaryCulture(new CultureInfo("fr")));
			Assert.Equal("en", authority.PrimaryCulture.Id);
		}

		[Fact]
		public void TermsAreFoundWhateverTheirCase()
		{
			DateAuthorityCulture culture = new DateAuthority(new CultureInfo("en"), new MemoryStream(Xml("en"))).PrimaryCulture;
			// Lookups ignore case, and the variants attribute adds its own keys, so "marz" finds
			// March.
			Assert.Equal(3, culture.Terms["MARCH"].MonthOfYear.Value);
			Assert.Equal(3, culture.Terms["marz"].MonthOfYear.Value);
			Assert.Equal(5, culture.Terms["5TH"].DayOfMonth.Value);
			// "05" finds the fifth day only, while "1" finds Sunday but no day of month, since the
			// XML lists only day 5.
			DateNode five = culture.Terms["05"];
			Assert.Equal(5, five.DayOfMonth.Value);
			Assert.Null(five.MonthOfYear);
			DateNode one = culture.Terms["1"];
			Assert.Equal("Sunday", one.DayOfWeek.Name);
			Assert.Null(one.DayOfMonth);
		}
	}
}
