using System.Collections.Generic;
using Augmentation.Authorities.PlaceAuthority;
using Augmentation.Shared.Utility;

namespace Augmentation.Tests
{
	/// <summary>
	/// A small place tree and the in-memory IPlaceLookup that a caller of PlaceParser hands in:
	/// PlaceNodes keyed by name under GlobalStringComparer.
	/// </summary>
	internal sealed class TestPlaces : IPlaceLookup
	{
		private readonly Dictionary<string, PlaceNode> byName = new Dictionary<string, PlaceNode>(GlobalStringComparer.Instance);
		private readonly Dictionary<int, PlaceNode> byId = new Dictionary<int, PlaceNode>();

		public static PlaceProperties Props(int id, string name, PlaceLevel level, PlaceProperties parent, byte tier = 0)
		{
			return new PlaceProperties { PlaceId = id, Name = name, Level = level, Parent = parent, PopulationTier = tier };
		}

		public readonly PlaceProperties Usa, Illinois, Missouri, Sangamon, Greene, SpringfieldIL, SpringfieldMO;

		public TestPlaces()
		{
			Usa = Props(2, "United States", PlaceLevel.Country, null);
			Illinois = Props(10, "Illinois", PlaceLevel.State, Usa);
			Missouri = Props(11, "Missouri", PlaceLevel.State, Usa);
			Sangamon = Props(20, "Sangamon", PlaceLevel.County, Illinois);
			Greene = Props(21, "Greene", PlaceLevel.County, Missouri);
			SpringfieldIL = Props(30, "Springfield", PlaceLevel.City, Sangamon, 3);
			SpringfieldMO = Props(31, "Springfield", PlaceLevel.City, Greene, 3);
			foreach (PlaceProperties props in new[] { Usa, Illinois, Missouri, Sangamon, Greene, SpringfieldIL, SpringfieldMO })
			{
				Add(props);
			}
		}

		public Place Add(PlaceProperties props)
		{
			Place place = new Place(props);
			if (!byName.TryGetValue(place.Name, out PlaceNode node))
			{
				byName.Add(place.Name, node = new PlaceNode());
			}
			node.Add(place);
			byId[place.PlaceId] = new PlaceNode(place);
			return place;
		}

		public PlaceNode FindPlaceByPlaceId(int placeId)
		{
			byId.TryGetValue(placeId, out PlaceNode node);
			return node;
		}

		public PlaceNode FindPlaces(string key)
		{
			byName.TryGetValue(key, out PlaceNode node);
			return node;
		}

		public void Dispose()
		{
		}
	}
}
