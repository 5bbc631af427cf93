/*
 * Builds a fixed tree of two countries with their states, counties and cities, and serves it as an
 * IPlaceLookup from two dictionaries. byName maps a folded name to a PlaceNode holding every place
 * of that name. byId maps each PlaceId to a node holding that single place. The constructor fills
 * both through Add, then registers Delaware a second time under the key DE.
 */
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
		/// <summary>
		/// GlobalStringComparer keys make lookups ignore case, accents and word breaks, so "de"
		/// finds the DE entry.
		/// </summary>
		private readonly Dictionary<string, PlaceNode> byName = new Dictionary<string, PlaceNode>(GlobalStringComparer.Instance);
		private readonly Dictionary<int, PlaceNode> byId = new Dictionary<int, PlaceNode>();

		public static PlaceProperties Props(int id, string name, PlaceLevel level, PlaceProperties parent, byte tier = 0)
		{
			return new PlaceProperties { PlaceId = id, Name = name, Level = level, Parent = parent, PopulationTier = tier };
		}

		/// <summary>
		/// Springfield, Kent and Dover each name two places in different states or countries, which
		/// the parser tests use for ambiguity.
		/// </summary>
		public readonly PlaceProperties Usa, Illinois, Missouri, Delaware, Sangamon, Greene, KentDE, SpringfieldIL, SpringfieldMO, DoverDE;
		public readonly PlaceProperties Uk, KentUK, DoverUK;

		public TestPlaces()
		{
			Usa = Props(PlaceAuthority.UnitedStatesPlaceId, "United States", PlaceLevel.Country, null);
			Illinois = Props(10, "Illinois", PlaceLevel.State, Usa);
			Missouri = Props(11, "Missouri", PlaceLevel.State, Usa);
			Delaware = Props(12, "Delaware", PlaceLevel.State, Usa);
			Sangamon = Props(20, "Sangamon", PlaceLevel.County, Illinois);
			Greene = Props(21, "Greene", PlaceLevel.County, Missouri);
			KentDE = Props(22, "Kent", PlaceLevel.County, Delaware);
			SpringfieldIL = Props(30, "Springfield", PlaceLevel.City, Sangamon, 3);
			SpringfieldMO = Props(31, "Springfield", PlaceLevel.City, Greene, 3);
			DoverDE = Props(32, "Dover", PlaceLevel.City, KentDE);
			Uk = Props(PlaceAuthority.UnitedKingdomPlaceId, "United Kingdom", PlaceLevel.Country, null);
			KentUK = Props(41, "Kent", PlaceLevel.County, Uk);
			DoverUK = Props(42, "Dover", PlaceLevel.City, KentUK);
			foreach (PlaceProperties props in new[] { Usa, Illinois, Missouri, Delaware, Sangamon, Greene, KentDE, SpringfieldIL, SpringfieldMO, DoverDE, Uk, KentUK, DoverUK })
			{
				Add(props);
			}
			// This second Add also replaces Delaware's byId node with a fresh Place.
			Add(Delaware, "DE");
		}

		/// <summary>
		/// Adds the place under its name, or under the key given.
		/// </summary>
		public Place Add(PlaceProperties props, string key = null)
		{
			Place place = new Place(props);
			// Places sharing a key land in the same node, in the order they were added.
			if (!byName.TryGetValue(key ?? place.Name, out PlaceNode node))
			{
				byName.Add(key ?? place.Name, node = new PlaceNode());
			}
			node.Add(place);
			// byId holds one place per id, so a later Add of the same id overwrites the earlier
			// node.
			byId[place.PlaceId] = new PlaceNode(place);
			return place;
		}

		public PlaceNode FindPlaceByPlaceId(int placeId) => byId.TryGetValue(placeId, out PlaceNode node) ? node : null;

		public PlaceNode FindPlaces(string key) => byName.TryGetValue(key, out PlaceNode node) ? node : null;

		/// <summary>
		/// There is nothing to release, since both maps are in-memory dictionaries.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
