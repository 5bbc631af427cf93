/*
 * Runs PlaceParser against the small tree in TestPlaces and checks the PlaceParserList that each
 * entry point returns. The entry points covered are right-to-left and left-to-right comma parsing,
 * free text, single-name Lookup, and ParseList with optional required parents. xUnit makes a new
 * test instance per test, so every test gets its own TestPlaces. Most tests also take a fresh
 * parser, because a parser that is not Synchronized returns the same list from every call.
 * Asserted ids are the PlaceIds set in TestPlaces: 10 to 12 are states, 20 to 22 and 41 are
 * counties, and 30 to 32 and 42 are cities.
 */
using System.Collections.Generic;
using System.Linq;
using Augmentation.Authorities.PlaceAuthority;
using Xunit;

namespace Augmentation.Tests
{
	/// <summary>
	/// Match places in text with PlaceParser over the caller's IPlaceLookup, and read the
	/// PlaceParserList it gives.
	/// </summary>
	public class PlaceParserTests
	{
		private readonly TestPlaces places = new TestPlaces();

		private PlaceParser NewParser()
		{
			return new PlaceParser(places);
		}

		/// <summary>
		/// Keeps the list order of the results, so each assertion checks order as well as
		/// membership.
		/// </summary>
		private static int[] Ids(IEnumerable<PlaceResult> results)
		{
			return results.Select(r => r.Place.PlaceId).ToArray();
		}

		[Fact]
		public void RightToLeftMatchesTheCityUnderTheNamedState()
		{
			PlaceParserList list = NewParser().ParseRightToLeft("Springfield, Illinois");
			// Only the Illinois Springfield survives, because the named state rules out the
			// Missouri one; the list then reports no ambiguity.
			PlaceResult city = Assert.Single(list.GetMostSpecificPlaces());
			Assert.Equal("Springfield, Sangamon, Illinois, United States", city.Place.GetFullHierarchy());
			Assert.Equal("Illinois", city.Parent.Place.Name);
			// Two levels matched, city and state. The lowest matched level, 5, equals the State
			// level index asserted in PlaceTests, and the state entry itself carries 0 levels.
			Assert.Equal((2, 5), (city.LevelsInHierarchy, city.LowestLevelInHierarchy));
			Assert.Equal(0, city.Parent.LevelsInHierarchy);
			Assert.Equal("Springfield", city.Word.OriginalText);
			Assert.False(list.HasAmbiguity());
		}

		/// <summary>
		/// Right-to-left expects the broad place last and left-to-right expects it first. "DE"
		/// resolves through the extra key TestPlaces registers for Delaware.
		/// </summary>
		[Theory]
		[InlineData("Springfield, Missouri", true, 31)]
		[InlineData("Missouri, Springfield", false, 31)]
		[InlineData("Illinois Springfield", false, 30)]
		[InlineData("Dover, Kent, Delaware", true, 32)]
		[InlineData("Dover, DE", true, 32)]
		public void BothDirectionsFollowTheHierarchy(string text, bool rightToLeft, int cityId)
		{
			PlaceParser parser = NewParser();
			PlaceParserList list = rightToLeft ? parser.ParseRightToLeft(text) : parser.ParseLeftToRight(text);
			Assert.Equal(new[] { cityId }, Ids(list.GetMostSpecificPlaces()));
		}

		[Fact]
		public void MostUniquePlaceAndLevelLimit()
		{
			PlaceParser parser = NewParser();
			// byte.MaxValue lifts the level limit, and the out value is the most unique place
			// found: here the Illinois Springfield, 30.
			parser.ParseRightToLeft("Springfield, Illinois", byte.MaxValue, out Place mostUnique);
			Assert.Equal(30, mostUnique.PlaceId);
			// A limit of 3 leaves the same text with no results at all.
			Assert.Empty(parser.ParseRightToLeft("Springfield, Illinois", 3).Results);
			// A bare city name gives one result while PreferCities keeps its initial value, and
			// both Springfields once it is cleared.
			Assert.Equal(new[] { 30 }, Ids(parser.ParseRightToLeft("Springfield").Results));
			parser.PreferCities = false;
			Assert.Equal(new[] { 30, 31 }, Ids(parser.ParseRightToLeft("Springfield").Results));
		}

		[Fact]
		public void UnmatchedCommaPartsBecomeGuesses()
		{
			PlaceParserList list = NewParser().ParseRightToLeft("Smallville, Sangamon, Illinois");
			// Smallville has no node, so that part becomes a City-level guess, and the leftover
			// guess makes the list ambiguous.
			PlaceGuess guess = Assert.Single(list.Guesses);
			Assert.Equal(("Smallville", PlaceLevel.City), (guess.Word.Text, guess.Level));
			Assert.True(list.HasAmbiguity());

			list = NewParser().ParseRightToLeft("Foo, Bar,  Baz");
			Assert.Empty(list.Results);
			// With nothing matched, guesses run from the rightmost part as Country, then State,
			// then City.
			Assert.Equal(new[] { "Baz", "Bar", "Foo" }, list.Guesses.Select(g => g.Word.Text));
			Assert.Equal(new[] { PlaceLevel.Country, PlaceLevel.State, PlaceLevel.City }, list.Guesses.Select(g => g.Level));
			// Word.Text is trimmed, but OriginalText keeps the spaces that followed each comma;
			// reversed back to text order they read "Foo", " Bar", "  Baz".
			Assert.Equal(new[] { "Foo", " Bar", "  Baz" }, list.Guesses.Select(g => g.Word.OriginalText).Reverse());
		}

		[Fact]
		public void FreeTextFallsBackToParseFreeText()
		{
			// Text without comma structure falls back to free-text parsing. Only the UK Kent, 41,
			// is kept here, and its word is the matched "Kent".
			PlaceParserList list = NewParser().ParseRightToLeft("Born 1850 at Dover in Kent");
			Assert.Equal(new[] { 41 }, Ids(list.Results));
			Assert.Equal("Kent", list.Results[0].Word.OriginalText);

			list = NewParser().ParseRightToLeft("Born 1850 in Springfield, Illinois");
			// Both Illinois (10) and the Springfield under it (30) come back, in that order.
			Assert.Equal(new[] { 10, 30 }, Ids(list.Results));
		}

		[Fact]
		public void ParseFreeTextKeepsStatesAndUKCountiesAndHonoursTheGlobalPlace()
		{
			const string text = "Went from Kent to Springfield in Illinois with Mary";
			PlaceParser parser = NewParser();
			// With no level argument, only the UK county (41) and the state (10) survive; the
			// Delaware Kent and both Springfields are dropped.
			Assert.Equal(new[] { 41, 10 }, Ids(parser.ParseFreeText(text).Results));
			// Passing 8, the City level index, also admits the Delaware county and both cities.
			Assert.Equal(new[] { 22, 41, 30, 31, 10 }, Ids(parser.ParseFreeText(text, 8).Results));

			// Setting GlobalPlace to the United States drops the UK Kent, 41, from both calls.
			parser.GlobalPlace = new Place(places.Usa);
			Assert.Equal(new[] { 10 }, Ids(parser.ParseFreeText(text).Results));
			Assert.Equal(new[] { 22, 30, 31, 10 }, Ids(parser.ParseFreeText(text, 8).Results));
		}

		[Fact]
		public void ShortWordsMatchOnlyWhenTheyStandAloneBetweenCommas()
		{
			PlaceParser parser = NewParser();
			// "de" matches the "DE" key only when it fills a comma part on its own; the comparer
			// ignores case.
			Assert.Equal(new[] { 12 }, Ids(parser.ParseList("Dover, de", PlaceLevel.State).Results));
			Assert.Equal(new[] { 12 }, Ids(parser.ParseList("Dover,DE, Kent", PlaceLevel.State).Results));
			// Inside a longer part the short word is not tried, so no state is found.
			Assert.Empty(parser.ParseList("Dover de Kent", PlaceLevel.State).Results);
			Assert.Empty(parser.ParseList("Dover, de Kent", PlaceLevel.State).Results);
		}

		/// <summary>
		/// The County, City and Township suffixes, the abbreviation "co" and a bracketed note are
		/// dropped before lookup. A name asked at the wrong level, or an unknown name, gives
		/// nothing.
		/// </summary>
		[Theory]
		[InlineData("Greene County", PlaceLevel.County, new[] { 21 })]
		[InlineData("greene co", PlaceLevel.County, new[] { 21 })]
		[InlineData("Springfield City", PlaceLevel.City, new[] { 30, 31 })]
		[InlineData("Springfield (now Sangamon)", PlaceLevel.City, new[] { 30, 31 })]
		[InlineData("Kent Township", PlaceLevel.County, new[] { 22, 41 })]
		[InlineData("Springfield", PlaceLevel.State, new int[0])]
		[InlineData("Kent", PlaceLevel.City, new int[0])]
		[InlineData("Nowhere", PlaceLevel.All, new int[0])]
		public void LookupMatchesOneNameAtTheLevelsAsked(string text, PlaceLevel level, int[] ids)
		{
			Assert.Equal(ids, Ids(NewParser().Lookup(text, level).Results));
		}

		[Fact]
		public void RequiredParentsRestrictLookupAndParseList()
		{
			PlaceParserList illinois = NewParser().Lookup("Illinois", PlaceLevel.State);
			PlaceParser parser = NewParser();
			// With the Illinois list as required parent, only Springfield 30 passes, since no
			// Dover lies under Illinois.
			Assert.Equal(new[] { 30 }, Ids(parser.Lookup("Springfield", PlaceLevel.City, illinois).Results));
			Assert.Equal(new[] { 30 }, Ids(parser.ParseList("Springfield; Dover", PlaceLevel.City, illinois).Results));
			// An empty parent list restricts nothing, so both Springfields and both Dovers come
			// back from the semicolon-split names.
			Assert.Equal(new[] { 30, 31, 32, 42 }, Ids(parser.ParseList("Springfield; Dover", PlaceLevel.City, new PlaceParserList()).Results));
		}

		[Fact]
		public void InferHierarchyAddsEachAncestorOnce()
		{
			List<Place> list = new List<Place> { new Place(places.SpringfieldIL), new Place(places.Sangamon) };
			// Ancestors are appended after the given places, and Sangamon, already present, is not
			// repeated. The 2 is the country above Illinois.
			NewParser().InferHierarchy(list);
			Assert.Equal(new[] { 30, 20, 10, 2 }, list.Select(p => p.PlaceId));
		}

		[Fact]
		public void AddHierarchyInsertsAncestorsBroadToSpecific()
		{
			PlaceParserList list = NewParser().ParseRightToLeft("Springfield, Illinois");
			// AddHierarchy inserts Sangamon and the country, then sorts the results broad to
			// specific. Each result's Parent links to the next broader entry, and inserted
			// ancestors have no Word.
			list.AddHierarchy();
			Assert.Equal(new[] { 2, 10, 20, 30 }, Ids(list.Results));
			PlaceResult city = list.Results[3];
			Assert.Equal(new[] { 20, 10, 2 }, new[] { city.Parent, city.Parent.Parent, city.Parent.Parent.Parent }.Select(r => r.Place.PlaceId));
			Assert.Null(list.Results[0].Word);
			// There is one count each at indices 3, 5, 7 and 8, the country, state, county and
			// city level indices.
			Assert.Equal(new[] { 0, 0, 0, 1, 0, 1, 0, 1, 1, 0 }, list.LevelCounts);
			Assert.Equal(new[] { 30 }, Ids(list.GetMostSpecificPlaces()));
			// No state-level ancestor of the Missouri Springfield is in the list, but at level 3
			// the shared country counts. At level 7, the Illinois Springfield's parent is the
			// Sangamon entry.
			Assert.Null(list.GetParent(new Place(places.SpringfieldMO), 5));
			Assert.Same(list.Results[2], list.GetParent(new Place(places.SpringfieldIL), 7));
			Assert.True(list.HasParent(new Place(places.SpringfieldIL)));
			Assert.False(list.HasParent(new Place(places.SpringfieldMO), 5));
			Assert.True(list.HasParent(new Place(places.SpringfieldMO), 3));
		}

		[Fact]
		public void AmbiguityAndBetterResults()
		{
			PlaceParserList hierarchy = NewParser().ParseRightToLeft("Springfield, Illinois");
			PlaceParserList twoCities = NewParser().ParseList("Springfield", PlaceLevel.City);
			PlaceParserList state = NewParser().ParseList("Illinois", PlaceLevel.State);
			Assert.True(twoCities.HasAmbiguity());
			Assert.False(state.HasAmbiguity());
			// A full hierarchy beats two unresolved cities, and a single state beats them too. A
			// fresh parse of the same text also reports true, so an equal list does not block it.
			Assert.True(hierarchy.HasBetterResults(twoCities));
			Assert.False(twoCities.HasBetterResults(hierarchy));
			Assert.True(state.HasBetterResults(twoCities));
			Assert.False(twoCities.HasBetterResults(state));
			Assert.True(twoCities.HasBetterResults(NewParser().ParseList("Springfield", PlaceLevel.City)));
			Assert.True(state.HasBetterResults(NewParser().ParseList("Illinois, Missouri", PlaceLevel.State)));
		}

		[Fact]
		public void SynchronizedParserGivesEachCallItsOwnList()
		{
			PlaceParser parser = NewParser();
			PlaceParserList first = parser.ParseList("Illinois", PlaceLevel.State);
			// Without Synchronized the parser reuses one list, so the second call returns the
			// first call's instance with its contents replaced.
			Assert.Same(first, parser.ParseList("Missouri", PlaceLevel.State));

			// Once Synchronized is set, each call returns its own list and earlier results stay
			// intact.
			parser.Synchronized = true;
			first = parser.ParseRightToLeft("Springfield, Illinois");
			PlaceParserList second = parser.ParseLeftToRight("Missouri, Springfield");
			PlaceParserList third = parser.Lookup("Kent", PlaceLevel.County);
			PlaceParserList fourth = parser.ParseFreeText("Went to Illinois");
			Assert.Equal(new[] { 10, 30 }, Ids(first.Results));
			Assert.Equal(new[] { 11, 31 }, Ids(second.Results));
			Assert.Equal(new[] { 22, 41 }, Ids(third.Results));
			Assert.Equal(new[] { 10 }, Ids(fourth.Results));
		}
	}
}
