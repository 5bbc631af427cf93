using System;
using System.Collections.Generic;

namespace Augmentation.Authorities.PlaceAuthority
{
	/// <summary>
	/// Properties for a place object, used by the PlaceDatabaseDto class to allow
	/// for easier database constructions.
	/// </summary>
	[Serializable]
	public class PlaceProperties
	{
		/// <summary>
		/// Gets a list of adjacent place IDs.
		/// </summary>
		public List<int> Adjacencies { get; private set; }

		/// <summary>
		/// Gets a list of aliases.
		/// </summary>
		public List<PlaceAlias> Aliases { get; private set; }

		/// <summary>
		/// Gets a list of child place IDs.
		/// </summary>
		public List<int> ChildPlaces { get; private set; }

		/// <summary>
		/// Gets/sets the display flags for the place.
		/// </summary>
		public PlaceDisplayFlags DisplayFlags { get; set; }

		/// <summary>
		/// Gets/sets the latitude of the place.
		/// </summary>
		public Single Latitude { get; set; }

		/// <summary>
		/// Gets/sets the place level for the place.
		/// </summary>
		public PlaceLevel Level { get; set; }

		/// <summary>
		/// Gets/sets the longitude of the place.
		/// </summary>
		public Single Longitude { get; set; }

		/// <summary>
		/// Gets/sets the name of the place.
		/// </summary>
		public String Name { get; set; }

		/// <summary>
		/// Gets/sets parent place information for the place.
		/// </summary>
		public PlaceProperties Parent { get; set; }

		/// <summary>
		/// Gets/sets the place ID for the place.  If this is -1, this is
		/// a new place definition and will need to be added to the
		/// database.
		/// </summary>
		public Int32 PlaceId { get; set; }

		/// <summary>
		/// Gets/sets the population tier for the place.
		/// </summary>
		public Byte PopulationTier { get; set; }

		/// <summary>
		/// Gets/sets the weight, which places less important things lower.
		/// </summary>
		public Byte Weight { get; set; }

		/// <summary>
		/// Initializes a new place property object.
		/// </summary>
		public PlaceProperties()
		{
			// Latitude and longitude of Single.MinValue mean no coordinates are known; PlaceId -1
			// marks a place that has not been added to the database yet.
			Initialize();
			Latitude = Single.MinValue;
			Longitude = Single.MinValue;
			// By default a new place gets the largest weight and population tier 0.
			Weight = Byte.MaxValue;
			PopulationTier = Place.UnknownPopulationTier;
			PlaceId = Place.UnknownGPid;
		}

		/// <summary>
		/// Initializes a new place property object from a place.
		/// </summary>
		public PlaceProperties(Place place)
		{
			Initialize();

			Name = place.Name;
			Level = place.Level;
			PlaceId = place.PlaceId;
			Latitude = place.Latitude;
			Longitude = place.Longitude;
			Weight = place.weight;
			PopulationTier = place.PopulationTier;

			// The whole parent chain is copied recursively, one PlaceProperties object for each
			// ancestor; adjacencies, children and aliases start empty.
			if (place.Parent != null)
			{
				Parent = new PlaceProperties(place.Parent);
			}
		}

		private void Initialize()
		{
			Adjacencies = new List<int>();
			ChildPlaces = new List<int>();
			Aliases = new List<PlaceAlias>();
		}

		/// <summary>
		/// Gets displayable text.
		/// </summary>
		public override String ToString()
		{
			return String.Format("Name = {0}, Level = {1}, PlaceId = {2}, Lat = {3}, Lon = {4}, Weight = {5}, PopTier = {6}, DisplayFlags = {7}", Name,
				Level, PlaceId, Latitude, Longitude, Weight, PopulationTier, DisplayFlags);
		}
	}
}
