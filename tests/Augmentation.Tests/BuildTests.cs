using System.Collections.Generic;
using System.Linq;
using Augmentation.Authorities;
using Augmentation.Authorities.FeatureAuthority;
using Augmentation.Authorities.PlaceAuthority;
using Augmentation.Shared.Utility;
using Xunit;

namespace Augmentation.Tests
{
	/// <summary>
	/// One test for each piece the build added: the embedded data, TextParser,
	/// GlobalStringComparer and the BinaryFormatter package.
	/// </summary>
	public class BuildTests
	{
		[Fact]
		public void HighValueParserFindsOccupationAndRelationInEmbeddedData()
		{
			List<KeyValuePair<Word, HighValueItem>> found = new HighValueParser().Parse(
				"Mary, farmer, daughter of John", HighValueType.Occupation, HighValueType.Relation);
			Assert.Equal(new[] { "farmer", "daughter" }, found.Select(kv => kv.Value.NameKey));
			Assert.True(found[1].Value.IsFemale);
		}

		[Fact]
		public void ProperCaseUsesEmbeddedList()
		{
			Assert.Equal("Mary McDonald of the USA", new ProperCase().ProperCaseText("MARY MCDONALD OF THE usa", CasingType.Name));
		}

		[Fact]
		public void PlaceRoundTripsThroughBinaryFormatter()
		{
			Place place = new Place(new TestPlaces().SpringfieldIL);
			Place copy = (Place)Binary.ByteArrayToObject(Binary.ObjectToByteArray(place));
			Assert.Equal(place.GetFullHierarchy(), copy.GetFullHierarchy());
		}
	}
}
