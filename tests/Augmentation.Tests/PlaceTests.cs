/*
 * Checks Place and PlaceNode built from TestPlaces properties. The areas covered are binary round
 * trips, full-hierarchy strings, distance, parent and level queries, and node lookup. RoundTrip
 * runs the given write action on a memory stream, rewinds it and returns a reader over it, so each
 * copy is read back from exactly what ToBinary wrote.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Text;
using Augmentation.Authorities.PlaceAuthority;
using Xunit;

namespace Augmentation.Tests
{
	/// <summary>
	/// Store and describe places with Place and PlaceNode.
	/// </summary>
	public class PlaceTests
	{
		private readonly TestPlaces places = new TestPlaces();

		private static BinaryReader RoundTrip(Action<BinaryWriter> write)
		{
			MemoryStream stream = new MemoryStream();
			write(new BinaryWriter(stream));
			// Without rewinding, the reader would start at the end of the written data.
			stream.Position = 0;
			return new BinaryReader(stream);
		}

		[Fact]
		public void PlaceRoundTripsThroughBinaryWithItsHierarchy()
		{
			PlaceProperties props = TestPlaces.Props(30, "Springfield", PlaceLevel.City, places.Sangamon, 3);
			props.Latitude = 0.7f;
			props.Longitude = -1.5f;
			props.Weight = 40;
			Place place = new Place(props);
			// ToBinary with no flag writes the hierarchy, so the copy prints the same string as
			// the original.
			Place copy = new Place(RoundTrip(place.ToBinary));
			Assert.Equal(place.ToString(), copy.ToString());
			Assert.Equal((0.7f, -1.5f, (byte)40, (byte)3), (copy.Latitude, copy.Longitude, copy.Weight, copy.PopulationTier));
		}

		[Fact]
		public void PlaceWithoutHierarchyTakesTheParentGivenAndLocalizedNames()
		{
			Place place = new Place(places.SpringfieldIL);
			// Writing with false leaves the hierarchy out. The copy has no parent, and its
			// latitude and weight come back as the unknown markers while tier 3 stays.
			Place copy = new Place(RoundTrip(w => place.ToBinary(w, false)));
			Assert.Null(copy.Parent);
			Assert.Equal((Place.UnknownLatitude, Place.UnknownWeight, (byte)3), (copy.Latitude, copy.Weight, copy.PopulationTier));

			Place illinois = new Place(places.Illinois);
			Dictionary<int, string> names = new Dictionary<int, string> { { 30, "Springfeld" }, { 10, "Illinoy" } };
			// On read, dictionary names replace names by PlaceId, and the parent given takes the
			// place of the missing chain, so Sangamon does not appear.
			copy = new Place(RoundTrip(w => place.ToBinary(w, false)), names, illinois);
			Assert.Equal("Springfeld, Illinoy, United States", copy.GetFullHierarchy());

			// With the hierarchy written, the localized names apply to every level that has an
			// entry.
			copy = new Place(RoundTrip(place.ToBinary), names);
			Assert.Equal("Springfeld, Sangamon, Illinoy, United States", copy.GetFullHierarchy());
		}

		[Fact]
		public void PlaceKeepsOnlyTheLevelsAsked()
		{
			// Only City and Country are kept from the chain, so the county and state drop out of
			// the string.
			Place place = new Place(places.SpringfieldIL, PlaceLevel.City | PlaceLevel.Country);
			Assert.Equal("Springfield, United States", place.GetFullHierarchy());
			// A place whose level is All is refused.
			Assert.Throws<ArgumentException>(() => new Place(TestPlaces.Props(1, "All", PlaceLevel.All, null)));
		}

		[Fact]
		public void FullHierarchySuffixesUSCountiesSkipsIgnoredAndRegionsAndLocalizes()
		{
			StringBuilder builder = new StringBuilder("left over");
			Place springfield = new Place(places.SpringfieldIL);
			// The builder's old contents never reach the result, and the United States county gets
			// the suffix. Passing UnitedStatesPlaceId as the third argument leaves the country
			// off.
			Assert.Equal("Springfield, Sangamon County, Illinois, United States", springfield.GetFullHierarchy(builder, "County", Place.UnknownGPid, null));
			Assert.Equal("Springfield, Sangamon, Illinois", springfield.GetFullHierarchy(builder, null, PlaceAuthority.UnitedStatesPlaceId, null));
			Assert.Equal("Springfield, Sangamon County, Illinoy, United States",
				springfield.GetFullHierarchy(builder, "County", Place.UnknownGPid, new Dictionary<int, string> { { 10, "Illinoy" } }));
			// The UK county gets no suffix.
			Assert.Equal("Dover, Kent, United Kingdom", new Place(places.DoverUK).GetFullHierarchy(builder, "County", Place.UnknownGPid, null));

			PlaceProperties continent = TestPlaces.Props(1, "North America", PlaceLevel.Continent, null);
			PlaceProperties region = TestPlaces.Props(3, "Midwest", PlaceLevel.StateRegion, TestPlaces.Props(2, "United States", PlaceLevel.Country, continent));
			Place chicago = new Place(TestPlaces.Props(5, "Chicago", PlaceLevel.City, TestPlaces.Props(4, "Illinois", PlaceLevel.State, region)));
			// The Continent and StateRegion ancestors are skipped when Chicago is written, yet the
			// region prints its own name when it is the place itself.
			Assert.Equal("Chicago, Illinois, United States", chicago.GetFullHierarchy());
			Assert.Equal("Midwest, United States", chicago.Parent.Parent.GetFullHierarchy());
		}

		[Fact]
		public void DistanceTakesDegreesTurnedToRadiansAndIsNaNWhenUnknown()
		{
			PlaceProperties a = TestPlaces.Props(1, "A", PlaceLevel.City, null);
			PlaceProperties b = TestPlaces.Props(2, "B", PlaceLevel.City, null);
			a.Latitude = 0;
			a.Longitude = 0;
			b.Latitude = 0;
			b.Longitude = (float)PlaceAuthority.DegToRad(1);
			// Coordinates are held in radians. One degree of longitude on the equator is 0.0174533
			// radians, and on a sphere of radius 6371 that arc is 6371 × 0.0174533 ≈ 111.19.
			Assert.Equal(111.19, new Place(a).GetDistance(new Place(b)), 2);
			Assert.Equal(1, PlaceAuthority.RadToDeg(PlaceAuthority.DegToRad(1)), 10);
			// If either side lacks coordinates, the result is NaN rather than a distance.
			Assert.True(float.IsNaN(new Place(a).GetDistance(new Place(places.Usa))));
			b.Latitude = Place.UnknownLatitude;
			Assert.True(float.IsNaN(new Place(b).GetDistance(new Place(a))));
		}

		[Fact]
		public void ParentsAndRelations()
		{
			Place springfield = new Place(places.SpringfieldIL);
			Place illinois = new Place(places.Illinois);
			Assert.True(springfield.HasParent(illinois));
			Assert.True(springfield.HasParent(PlaceAuthority.UnitedStatesPlaceId));
			Assert.False(springfield.HasParent(new Place(places.Missouri)));
			// A place is not its own parent, and null is not a parent.
			Assert.False(springfield.HasParent(springfield));
			Assert.False(springfield.HasParent(null));
			Assert.True(springfield.IsRelated(illinois) && illinois.IsRelated(springfield));
			Assert.False(springfield.IsRelated(new Place(places.SpringfieldMO)));
			Assert.Equal("Illinois", springfield.GetParent(PlaceLevel.State).Name);
			// With several levels in the mask, the nearest matching ancestor wins, so the county
			// comes before the state.
			Assert.Equal("Sangamon", springfield.GetParent(PlaceLevel.State | PlaceLevel.County).Name);
			Assert.Null(illinois.GetParent(PlaceLevel.City));
			// Equality goes by PlaceId alone, even though the name and level differ here.
			Assert.True(springfield.Equals(new Place(TestPlaces.Props(30, "Other", PlaceLevel.Township, null))));
			Assert.True(Place.CompareLevelIndex(illinois, springfield) < 0);
		}

		/// <summary>
		/// A level joined with its region flag, or City with Township, maps to one index, and
		/// GetLevel of that index returns one of those flags.
		/// </summary>
		[Theory]
		[InlineData(PlaceLevel.City | PlaceLevel.Township, 8)]
		[InlineData(PlaceLevel.Country | PlaceLevel.CountryRegion, 3)]
		[InlineData(PlaceLevel.State | PlaceLevel.StateRegion, 5)]
		[InlineData(PlaceLevel.County | PlaceLevel.CountyRegion, 7)]
		[InlineData(PlaceLevel.Continent, 1)]
		[InlineData(PlaceLevel.Township, 9)]
		public void LevelIndexOfSingleAndCombinedLevels(PlaceLevel level, byte index)
		{
			Assert.Equal(index, Place.GetLevelIndex(level));
			Assert.True(level.HasFlag(Place.GetLevel(index)));
		}

		[Fact]
		public void LevelIndexErrorsAndUnknownIndex()
		{
			// Two unrelated levels and None both throw, and index 10 maps back to None.
			Assert.Throws<ArgumentException>(() => Place.GetLevelIndex(PlaceLevel.City | PlaceLevel.State));
			Assert.Throws<ArgumentException>(() => Place.GetLevelIndex(PlaceLevel.None));
			Assert.Equal(PlaceLevel.None, Place.GetLevel(10));
		}

		[Fact]
		public void NodeAddsMergesAndFindsPlaces()
		{
			Place springfieldIL = new Place(places.SpringfieldIL), springfieldMO = new Place(places.SpringfieldMO);
			PlaceNode node = new PlaceNode(springfieldIL);
			// Adding a place already in the node returns false and adds nothing; merging null is
			// ignored.
			Assert.False(node.Add(new Place(places.SpringfieldIL)));
			node.Merge(new PlaceNode(springfieldMO));
			node.Merge(null);
			node.Add(new Place(places.Illinois));
			Assert.Equal(new[] { 30, 31, 10 }, node.Places.Select(p => p.PlaceId));
			// Levels is the union of the places' levels, and indices 5 and 8 are the state and
			// city.
			Assert.Equal((PlaceLevel.City | PlaceLevel.State, (byte)5, (byte)8), (node.Levels, node.LowestLevelIndex, node.HighestLevelIndex));
			Assert.Equal(1, node.IndexOf(springfieldMO));
			Assert.Equal(-1, node.IndexOf(new Place(places.Sangamon)));
			Assert.True(node.Contains(31) && node.Contains(springfieldMO));
			// Contains with a Place checks more than the id, so the same id at another level is
			// not found.
			Assert.False(node.Contains(new Place(TestPlaces.Props(31, "Same id", PlaceLevel.County, null))));
			// ContainsParent is true when the node holds an ancestor of the place, here Illinois.
			// With a level index the ancestor must sit at that level, and this node has no county
			// at 7.
			Assert.True(node.ContainsParent(springfieldIL));
			Assert.True(node.ContainsParent(springfieldIL, 5));
			Assert.False(node.ContainsParent(springfieldMO));
			Assert.False(node.ContainsParent(springfieldIL, 7));

			List<Place> children = new List<Place> { springfieldMO };
			// GetChildren replaces the list's contents rather than adding to them, so the preset
			// Missouri Springfield is not repeated. Under the country all three places qualify,
			// and under Illinois only its Springfield does.
			node.GetChildren(new Place(places.Usa), children);
			Assert.Equal(new[] { 30, 31, 10 }, children.Select(p => p.PlaceId));
			node.GetChildren(new Place(places.Illinois), children);
			Assert.Equal(new[] { 30 }, children.Select(p => p.PlaceId));
		}

		[Fact]
		public void NodeRoundTripsThroughBinarySortedWithAdjacencies()
		{
			PlaceNode node = new PlaceNode(new Place(places.SpringfieldMO), new[] { 9, 3, 400 });
			node.Add(new Place(places.Illinois));
			node.Add(new Place(places.SpringfieldIL));
			// The copy holds its places sorted by PlaceId and its adjacencies sorted ascending,
			// and each place keeps its hierarchy.
			PlaceNode copy = new PlaceNode(RoundTrip(node.ToBinary));
			Assert.Equal(new[] { 10, 30, 31 }, copy.Places.Select(p => p.PlaceId));
			Assert.Equal(new[] { 3, 9, 400 }, copy.Adjacencies);
			Assert.Equal(node.ToString(), copy.ToString());
			Assert.Equal("Springfield, Greene, Missouri, United States", copy.Places[2].GetFullHierarchy());
			// An empty adjacency array reads back as null.
			Assert.Null(new PlaceNode(RoundTrip(new PlaceNode(new Place(places.Usa), new int[0]).ToBinary)).Adjacencies);
		}

		[Fact]
		public void NodeOfMoreThanFifteenPlacesIndexesThroughItsDictionary()
		{
			// Sixteen places are added in descending id order, one more than fifteen.
			PlaceNode node = new PlaceNode();
			for (int id = 116; id > 100; id--)
			{
				node.Add(new Place(TestPlaces.Props(id, "Town " + id, PlaceLevel.City, places.Sangamon)));
			}
			PlaceNode copy = new PlaceNode(RoundTrip(node.ToBinary));
			// Only the copy read from binary reports a dictionary; the node filled by Add does
			// not.
			Assert.Contains("Dictionary: True", copy.ToString());
			Assert.Contains("Dictionary: False", node.ToString());
			// Read back, the places are sorted, so 101 sits at 0 and 116 at 15; an id that is not
			// present gives -1.
			Assert.Equal(0, copy.IndexOf(101));
			Assert.Equal(15, copy.IndexOf(new Place(TestPlaces.Props(116, "", PlaceLevel.City, null))));
			Assert.Equal(-1, copy.IndexOf(117));
			// A sibling town is not a parent of its neighbour.
			Assert.False(copy.ContainsParent(copy.Places[3]));
			Assert.True(copy.Contains(108));

			// A place added after reading goes to the end at index 16, and the index still finds
			// it after the node is written again.
			copy.Add(new Place(TestPlaces.Props(100, "Town 100", PlaceLevel.City, places.Sangamon)));
			Assert.Equal(16, copy.IndexOf(100));
			copy.ToBinary(new BinaryWriter(new MemoryStream()));
			Assert.Equal(100, copy.Places[copy.IndexOf(100)].PlaceId);
		}
	}
}
