namespace Augmentation.Authorities.PlaceAuthority
{
   using System;
   using System.Collections.Generic;
   using System.Globalization;
   using System.IO;
   using System.Text;

   using Augmentation.Shared.Utility;

   /// <summary>
   /// Represents a Place Hierarchy.
   /// </summary>
   [Serializable]
   public class Place : IComparable<Place>
   {
      /// <summary>
      /// Ignore levels when computing the full hierarchy.
      /// </summary>
      public const PlaceLevel FullHierarchyIgnoreLevels = PlaceLevel.Continent | PlaceLevel.StateRegion;

      /// <summary>
      /// Backing field for the <see cref="Weight"/> property.
      /// </summary>
      internal byte weight;

      /// <summary>
      /// Private backing field for the <see cref="Latitude"/> property.
      /// </summary>
      private float latitude;
      /// <summary>
      /// Private backing field for the <see cref="Level"/> property.
      /// </summary>
      private PlaceLevel level;
      /// <summary>
      /// Private backing field for the <see cref="LevelIndex"/> property.
      /// </summary>
      private byte levelIndex;
      /// <summary>
      /// Used by <see cref="LevelIndex"/> to identify cities and towns (for US, 21 thousand largest population in state by 2010 census)
      /// </summary>
      public const byte LevelIndexCity = 8;
      /// <summary>
      /// Used by <see cref="LevelIndex"/> to identify continents.
      /// </summary>
      public const byte LevelIndexContinent = 1;
      /// <summary>
      /// Used by <see cref="LevelIndex"/> to identify countries.
      /// </summary>
      public const byte LevelIndexCountry = 3;
      /// <summary>
      /// Used by <see cref="LevelIndex"/> to identify country regions.
      /// </summary>
      public const byte LevelIndexCountryRegion = 2;
      /// <summary>
      /// Used by <see cref="LevelIndex"/> to identify counties.
      /// </summary>
      public const byte LevelIndexCounty = 7;
      /// <summary>
      /// Used by <see cref="LevelIndex"/> to identify county regions.
      /// </summary>
      public const byte LevelIndexCountyRegion = 6;
      /// <summary>
      /// Used by <see cref="LevelIndex"/> to identify states.
      /// </summary>
      public const byte LevelIndexState = 5;
      /// <summary>
      /// Used by <see cref="LevelIndex"/> to identify US Census Divisions.
      /// </summary>
      public const byte LevelIndexStateRegion = 4;
      /// <summary>
      /// Used by <see cref="LevelIndex"/> to identify minor civil division where there are cities and towns (region of counties).
      /// </summary>
      public const byte LevelIndexTownship = 9;
      /// <summary>
      /// Private backing field for the <see cref="Longitude"/> property.
      /// </summary>
      private float longitude;
      /// <summary>
      /// Used by <see cref="LevelIndex"/> to identify the upper limit of possible value.
      /// </summary>
      public const byte MaxLevelIndex = 9;
      /// <summary>
      /// Used by <see cref="LevelIndex"/> to identify the lower limit of possible value.
      /// </summary>
      public const byte MinLevelIndex = 1;
      /// <summary>
      /// Private backing field for the <see cref="Name"/> property.
      /// </summary>
      private string name;
      /// <summary>
      /// Private backing field for the <see cref="Parent"/> property.
      /// </summary>
      private Place parent;
      /// <summary>
      /// Private backing field for the <see cref="PlaceId"/> property.
      /// </summary>
      private int placeId;
      /// <summary>
      /// Private backing field for the <see cref="PopulationTier"/> property.
      /// </summary>
      private byte populationTier;
      /// <summary>
      /// Type of the <see cref="Place"/> class.
      /// </summary>
      private static readonly Type placeType = typeof(Place);
      /// <summary>
      /// Used by <see cref="PlaceId"/> to identify an unknown ID.
      /// </summary>
      public const Int32 UnknownGPid = -1;
      /// <summary>
      /// Used by <see cref="Latitude"/> to identify an unknown latitude.
      /// </summary>
      public const float UnknownLatitude = float.MinValue;
      /// <summary>
      /// Used by <see cref="Longitude"/> to identify an unknown longitude.
      /// </summary>
      public const float UnknownLongitude = float.MinValue;
      /// <summary>
      /// Used by <see cref="PopulationTier"/> to identify an unknown population tier.
      /// </summary>
      public const byte UnknownPopulationTier = 0;
      /// <summary>
      /// Used by <see cref="Weight"/> to identify an unknown weight.
      /// </summary>
      public const byte UnknownWeight = 255;

      /// <summary>
      /// Initializes a new instance of the <see cref="Place"/> class with unknown values.
      /// </summary>
      private Place()
      {
         // Every field starts at its "unknown" sentinel, so a place with no coordinates or weight
         // is told apart from one at 0,0 or weight 0.
         this.latitude = Place.UnknownLatitude;
         this.longitude = Place.UnknownLongitude;
         this.weight = Place.UnknownWeight;
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="Place"/> class for the given <see cref="PlaceProperties"/>.
      /// </summary>
      /// <param name="props">PlaceProperties.</param>
      public Place(PlaceProperties props)
         : this(props, PlaceLevel.All)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="Place"/> class for the given <see cref="BinaryReader"/>.
      /// </summary>
      /// <param name="reader">Binary reader.</param>
      public Place(BinaryReader reader)
         : this(reader, null)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="Place"/> class for the given 
      /// <see cref="PlaceProperties"/> and <see cref="PlaceLevel"/>.
      /// </summary>
      /// <param name="props">Place properties.</param>
      /// <param name="levelsToKeep">Levels to keep.</param>
      public Place(PlaceProperties props, PlaceLevel levelsToKeep)
      {
         // The sentinels are set first so the property copies below are the only source of any
         // known value.
         this.latitude = Place.UnknownLatitude;
         this.longitude = Place.UnknownLongitude;
         this.weight = Place.UnknownWeight;

         this.name = props.Name;
         this.level = props.Level;
         // Throws ArgumentException when the level is not a single level or one of the paired
         // combinations that GetLevelIndex accepts.
         this.levelIndex = Place.GetLevelIndex(this.level);
         this.placeId = props.PlaceId;
         this.latitude = props.Latitude;
         this.longitude = props.Longitude;
         this.weight = props.Weight;
         this.populationTier = props.PopulationTier;

         // Ancestors whose level is not in levelsToKeep are skipped, and the first kept one
         // becomes the parent. It is built with the same filter, so the copied chain holds only
         // kept levels. With PlaceLevel.All every ancestor that has a nonzero level is kept.
         for (PlaceProperties ancestor = props.Parent; ancestor != null; ancestor = ancestor.Parent)
         {
            if (ancestor != null && (ancestor.Level & levelsToKeep) != 0)
            {
               this.parent = new Place(ancestor, levelsToKeep);
               break;
            }
         }
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="Place"/> class for the given 
      /// <see cref="BinaryReader"/> and dictionary.
      /// </summary>
      /// <param name="reader">Binary reader.</param>
      /// <param name="localizedNames">Localized names.</param>
      public Place(BinaryReader reader, IDictionary<int, string> localizedNames)
         : this(reader, localizedNames, null)
      {
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="Place"/> class for the given 
      /// <see cref="BinaryReader"/>, dictionary, and parent <see cref="Place"/>.
      /// </summary>
      /// <param name="reader">Binary reader.</param>
      /// <param name="localizedNames">Localized names.</param>
      /// <param name="parent">Parent.</param>
      public Place(BinaryReader reader, IDictionary<int, string> localizedNames, Place parent)
      {
         // The fields read below are all optional on the stream. Any that are absent keep these
         // sentinels, which matches the flags ToBinary writes.
         this.latitude = Place.UnknownLatitude;
         this.longitude = Place.UnknownLongitude;
         this.weight = Place.UnknownWeight;

         // The read order must match ToBinary exactly: flags, id, name, level index, then
         // lat/long, weight, parent and population tier. A serialized parent sits between weight
         // and tier, so changing the order on only one side corrupts every later field.
         PlaceFlags flags = (PlaceFlags)reader.ReadByte();
         this.placeId = Binary.Read7BitEncodedInt(reader);
         this.name = reader.ReadString();
         this.levelIndex = reader.ReadByte();
         // An index outside 1..9 maps to PlaceLevel.None and does not throw.
         this.level = Place.GetLevel(this.levelIndex);

         if ((flags & PlaceFlags.LatitudeLongitude) != 0)
         {
            this.latitude = reader.ReadSingle();
            this.longitude = reader.ReadSingle();
         }

         if ((flags & PlaceFlags.Weight) != 0)
         {
            this.weight = reader.ReadByte();
         }

         if ((flags & PlaceFlags.Parent) != 0)
         {
            // The serialized parent is read without the localization dictionary. The Localize call
            // below still renames the whole chain, because it walks up through Parent.
            this.parent = new Place(reader);
         }
         else
         {
            // The caller-supplied parent is used only when the stream carries none. This lets a
            // shared parent be attached without being repeated in the data.
            this.parent = parent;
         }

         if ((flags & PlaceFlags.PopulationTier) != 0)
         {
            this.populationTier = reader.ReadByte();
         }

         if (localizedNames != null)
         {
            // Localization runs after the parent is attached so that ancestor names are replaced
            // as well.
            this.Localize(localizedNames);
         }
      }

      /// <summary>
      /// Compares two objects and returns a value indicating whether one is less than, 
      /// equal to or greater than the other
      /// based on level index.
      /// </summary>
      /// <param name="x">X.</param>
      /// <param name="y">Y.</param>
      /// <returns>Value</returns>
      public static int CompareLevelIndex(Place x, Place y)
      {
         return x.levelIndex.CompareTo(y.levelIndex);
      }

      /// <summary>
      /// Compares two objects and returns a value indicating whether one is less than, 
      /// equal to, or greater than the other.
      /// </summary>
      /// <param name="place">Place to compare.</param>
      /// <returns>Value.</returns>
      public int CompareTo(Place place)
      {
         // Places sort by level index first, which puts continents before townships, and then by
         // id. PlaceNode.ToBinary relies on this ordering.
         int levelIndexCompared = this.levelIndex.CompareTo(place.levelIndex);
         if (levelIndexCompared != 0)
         {
            return levelIndexCompared;
         }

         return this.placeId.CompareTo(place.placeId);
      }

      /// <summary>
      /// Overrides Equals.
      /// </summary>
      /// <param name="place">Place to compare.</param>
      /// <returns>Value.</returns>
      public bool Equals(Place place)
      {
         // Identity is the place id alone. Name, level and coordinates are ignored, consistent
         // with GetHashCode.
         return place != null && this.placeId == place.placeId;
      }

      /// <summary>
      /// Overrides Equals.
      /// </summary>
      /// <param name="obj">Obj to compare.</param>
      /// <returns>Value.</returns>
      public override bool Equals(Object obj)
      {
         return this.Equals(obj as Place);
      }

      /// <summary>
      /// Gets the distance between two places.
      /// </summary>
      /// <param name="other">Other place.</param>
      /// <returns>Value.</returns>
      public float GetDistance(Place other)
      {
         float thisLatitude = this.latitude;
         // Any unknown coordinate on either side gives NaN rather than a distance. Callers must
         // test with float.IsNaN, because NaN never compares equal.
         if (thisLatitude == Place.UnknownLatitude)
         {
            return float.NaN;
         }

         float thisLongitude = this.longitude;
         if (thisLongitude == Place.UnknownLongitude)
         {
            return float.NaN;
         }

         float otherLatitude = other.latitude;
         if (otherLatitude == Place.UnknownLatitude)
         {
            return float.NaN;
         }

         float otherLongitude = other.longitude;
         if (otherLongitude == Place.UnknownLongitude)
         {
            return float.NaN;
         }

         return PlaceAuthority.ComputeDistance(
            thisLatitude,
            thisLongitude,
            otherLatitude,
            otherLongitude);
      }

      /// <summary>
      /// Gets the full hierarchy as a string.
      /// </summary>
      /// <returns>String.</returns>
      public string GetFullHierarchy()
      {
         return this.GetFullHierarchy(
            new StringBuilder(64),
            null,
            Place.UnknownGPid,
            null);
      }

      /// <summary>
      /// Gets the full hierarchy as a string using the given StringBuilder.
      /// </summary>
      /// <param name="b">String builder.</param>
      /// <returns>String.</returns>
      public string GetFullHierarchy(StringBuilder b)
      {
         return this.GetFullHierarchy(
            b,
            null,
            Place.UnknownGPid,
            null);
      }

      /// <summary>
      /// Gets the full hierarchy as a string.
      /// </summary>
      /// <param name="b">StringBuilder to use.</param>
      /// <param name="usaCountySuffix">USA county suffix.</param>
      /// <param name="ignorePlaceId">Ignore PlaceID.</param>
      /// <param name="localization">Localization dictionary.</param>
      /// <returns>Hierarchy string.</returns>
      public string GetFullHierarchy(StringBuilder b, string usaCountySuffix, int ignorePlaceId, IDictionary<int, String> localization)
      {
         // A county suffix is added only when this place descends from the United States.
         bool countyIsUS = this.HasParent(PlaceAuthority.UnitedStatesPlaceId);
         // The builder's contents are discarded, so a caller may reuse one builder across calls.
         b.Length = 0;

         for (Place p = this; p != null; p = p.Parent)
         {
            // The first name appended is always this place's own name, even when it is a
            // continent, a state region or the ignored id. Ancestors are skipped when they are a
            // continent or state region, or when their id matches ignorePlaceId. For example, City
            // to County to State to StateRegion to Country gives "City, County, State, Country".
            if (b.Length == 0 ||
               ((p.IsLevel(Place.FullHierarchyIgnoreLevels)) == false &&
               ((ignorePlaceId == Place.UnknownGPid) || (ignorePlaceId != p.placeId))))
            {
               string pName;
               // A localized name takes precedence. When the dictionary is null or lacks the id,
               // the stored name is used.
               if (localization == null || !localization.TryGetValue(p.PlaceId, out pName))
               {
                  pName = p.Name;
               }

               if (b.Length != 0)
               {
                  b.Append(", ");
               }

               b.Append(pName);

               if (countyIsUS && p.level == PlaceLevel.County && usaCountySuffix != null)
               {
                  b.Append(' ');
                  b.Append(usaCountySuffix);
               }
            }
         }

         return b.ToString();
      }

      /// <summary>
      /// Overrides GetHashCode.
      /// </summary>
      /// <returns>Value.</returns>
      public override int GetHashCode()
      {
         // The place id is used directly as the hash, so equal ids always hash alike.
         return this.placeId;
      }

      /// <summary>
      /// Gets the <see cref="PlaceLevel"/> for the given level index.
      /// </summary>
      /// <param name="index">Index.</param>
      /// <returns>PlaceLevel.</returns>
      public static PlaceLevel GetLevel(byte index)
      {
         switch (index)
         {
            case Place.LevelIndexContinent:
               return PlaceLevel.Continent;
            case Place.LevelIndexCountryRegion:
               return PlaceLevel.CountryRegion;
            case Place.LevelIndexCountry:
               return PlaceLevel.Country;
            case Place.LevelIndexStateRegion:
               return PlaceLevel.StateRegion;
            case Place.LevelIndexState:
               return PlaceLevel.State;
            case Place.LevelIndexCountyRegion:
               return PlaceLevel.CountyRegion;
            case Place.LevelIndexCounty:
               return PlaceLevel.County;
            case Place.LevelIndexCity:
               return PlaceLevel.City;
            case Place.LevelIndexTownship:
               return PlaceLevel.Township;
         }

         // Unknown indexes fall through to None.
         return PlaceLevel.None;
      }

      /// <summary>
      /// Gets the level index for the given <see cref="PlaceLevel"/>.
      /// </summary>
      /// <param name="level">PlaceLevel</param>
      /// <returns>Level index.</returns>
      public static byte GetLevelIndex(PlaceLevel level)
      {
         switch (level)
         {
            case PlaceLevel.Continent:
               return Place.LevelIndexContinent;
            case PlaceLevel.Country:
               return Place.LevelIndexCountry;
            case PlaceLevel.CountryRegion:
               return Place.LevelIndexCountryRegion;
            case PlaceLevel.StateRegion:
               return Place.LevelIndexStateRegion;
            case PlaceLevel.State:
               return Place.LevelIndexState;
            case PlaceLevel.CountyRegion:
               return Place.LevelIndexCountyRegion;
            case PlaceLevel.County:
               return Place.LevelIndexCounty;
            case PlaceLevel.City:
               return Place.LevelIndexCity;
            case PlaceLevel.Township:
               return Place.LevelIndexTownship;
            // Combined levels map to the index of their more specific member. For example,
            // City|Township gives 8, not 9.
            case PlaceLevel.City | PlaceLevel.Township:
               return Place.LevelIndexCity;
            case PlaceLevel.Country | PlaceLevel.CountryRegion:
               return Place.LevelIndexCountry;
            case PlaceLevel.State | PlaceLevel.StateRegion:
               return Place.LevelIndexState;
            case PlaceLevel.County | PlaceLevel.CountyRegion:
               return Place.LevelIndexCounty;
         }

         // Any other flag combination, including None and All, is rejected.
         throw new ArgumentException(String.Format(CultureInfo.CurrentCulture, "Invalid place level, level = {0}", level));
      }

      /// <summary>
      /// Gets the parent for the given <see cref="PlaceLevel"/>, or null if not found.
      /// </summary>
      /// <param name="level">Level</param>
      /// <returns>Parent.</returns>
      public Place GetParent(PlaceLevel level)
      {
         for (Place p = this.parent; p != null; p = p.parent)
         {
            // The match is any-bit. A combined mask returns the nearest ancestor having any of
            // those levels, and this place itself is never tested.
            if (p.IsLevel(level))
            {
               return p;
            }
         }

         return null;
      }

      /// <summary>
      /// Determines whether this instance has the given parent.
      /// </summary>
      /// <param name="parent">Parent place.</param>
      /// <returns>True if has the given parent, otherwise false.</returns>
      public bool HasParent(Place parent)
      {
         if (parent != null)
         {
            // The walk goes upward, so level indexes only shrink. Once an ancestor is above the
            // target's level the target cannot appear, and the walk stops early. This assumes
            // chains are ordered by level index.
            for (Place p = this.parent; p != null; p = p.parent)
            {
               if (p.LevelIndex < parent.LevelIndex)
               {
                  break;
               }

               if (p.Equals(parent))
               {
                  return true;
               }
            }
         }

         return false;
      }

      /// <summary>
      /// Determines whether this instance has the given parent.
      /// </summary>
      /// <param name="placeId">Parent place identity value.</param>
      /// <returns>True if has the given parent, otherwise false.</returns>
      public bool HasParent(int placeId)
      {
         // Unlike the Place overload, this walks the whole chain without early exit, and it never
         // matches this place itself.
         for (Place p = this.parent; p != null; p = p.parent)
         {
            if (p.placeId == placeId)
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Determines whether the place's population tier falls within the given min and max tiers.
      /// </summary>
      /// <param name="min">Inclusive minimum.</param>
      /// <param name="max">Inclusive maximum.</param>
      /// <returns>True if within given range, otherwise false.</returns>
      public bool HasPopulationTier(byte min, byte max)
      {
         // The unknown tier, 0, counts as inside any range whose min is 0.
         return this.populationTier >= min && this.populationTier <= max;
      }

      /// <summary>
      /// Determines whether this instance has the given <see cref="PlaceLevel"/>.
      /// </summary>
      /// <param name="level">Level.</param>
      /// <returns>True if this place has the given level, otherwise false.</returns>
      public bool IsLevel(PlaceLevel level)
      {
         return (this.level & level) != 0;
      }

      /// <summary>
      /// Determines whether this place is located within the given place (and vice versa).
      /// </summary>
      /// <param name="place">Other place.</param>
      /// <returns>True if this place is related to the given place, otherwise false.</returns>
      public bool IsRelated(Place place)
      {
         // Both directions are checked, so a place is related to its ancestors and its
         // descendants. A place is not related to itself, and siblings are not related. A null
         // argument throws on the second call.
         return this.HasParent(place) || place.HasParent(this);
      }

      /// <summary>
      /// Localize the place name and hierarchy names using the given dictionary.
      /// </summary>
      /// <param name="localization">Localization dictionary.</param>
      private void Localize(IDictionary<int, string> localization)
      {
         for (Place place = this; place != null; place = place.Parent)
         {
            string localizedName;
            if (localization.TryGetValue(place.PlaceId, out localizedName))
            {
               // The name is overwritten in place on each ancestor object. Any other place sharing
               // that parent instance sees the localized name too.
               place.name = localizedName;
            }
         }
      }

      /// <summary>
      /// Writes the binary for the given Writer.
      /// </summary>
      /// <param name="writer">Writer.</param>
      public void ToBinary(BinaryWriter writer)
      {
         this.ToBinary(writer, true);
      }

      /// <summary>
      /// Writes the binary for the given Writer.
      /// </summary>
      /// <param name="writer">Writer.</param>
      /// <param name="writeHierarchy">Write hierarchy.</param>
      public void ToBinary(BinaryWriter writer, bool writeHierarchy)
      {
         PlaceFlags flags = PlaceFlags.None;
         // Coordinates are written only as a pair, and only when both are known. A place with just
         // one known coordinate loses it on a round trip.
         if (this.latitude != Place.UnknownLatitude && this.longitude != Place.UnknownLongitude)
         {
            flags |= PlaceFlags.LatitudeLongitude;
         }

         if (this.weight != Place.UnknownWeight)
         {
            flags |= PlaceFlags.Weight;
         }

         // With writeHierarchy false the parent is omitted. A reader must then supply the parent
         // through the constructor's parent argument.
         if (writeHierarchy && this.parent != null)
         {
            flags |= PlaceFlags.Parent;
         }

         // Tier 0 is the unknown tier and is not written, so it reads back as 0.
         if (this.populationTier > 0)
         {
            flags |= PlaceFlags.PopulationTier;
         }

         writer.Write((byte)flags);
         Binary.Write7BitEncodedInt(writer, this.placeId);
         writer.Write(this.name);
         writer.Write(this.levelIndex);

         if ((flags & PlaceFlags.LatitudeLongitude) != 0)
         {
            writer.Write(this.latitude);
            writer.Write(this.longitude);
         }

         if ((flags & PlaceFlags.Weight) != 0)
         {
            writer.Write(this.weight);
         }

         if ((flags & PlaceFlags.Parent) != 0)
         {
            // The parent is written with its full hierarchy, so every ancestor is embedded
            // recursively after this place's weight.
            this.parent.ToBinary(writer);
         }

         if ((flags & PlaceFlags.PopulationTier) != 0)
         {
            writer.Write(this.populationTier);
         }
      }

      /// <summary>
      /// Override ToString.
      /// </summary>
      /// <returns>Value</returns>
      public override string ToString()
      {
         StringBuilder hierarchyString = new StringBuilder();
         for (Place p = this.parent; p != null; p = p.parent)
         {
            hierarchyString.Append(p.Name + " (" + p.Level + "), ");
         }

         if (hierarchyString.Length > 0)
         {
            // Removes the trailing ", " left after the last ancestor.
            hierarchyString.Length -= 2;
         }

         return String.Format(
            CultureInfo.CurrentCulture,
            "Id: {0}, Name: {1}, Level: {2}, LevelIndex: {3}, Hierarchy: {4}",
            this.placeId,
            this.name,
            this.level,
            this.levelIndex,
            hierarchyString.ToString());
      }

      /// <summary>
      /// Gets the latitude assigned to the place.
      /// </summary>
      public float Latitude
      {
         get
         {
            return this.latitude;
         }
      }

      /// <summary>
      /// Gets the level of the place.
      /// </summary>
      public PlaceLevel Level
      {
         get
         {
            return this.level;
         }
      }

      /// <summary>
      /// Gets the value of the <see cref="Level"/> property converted to an index value.
      /// </summary>
      public byte LevelIndex
      {
          get
          {
              return this.levelIndex;
          }
      }

      /// <summary>
      /// Gets the longitude assigned to the place.
      /// </summary>
      public float Longitude
      {
         get
         {
            return this.longitude;
         }
      }

      /// <summary>
      /// Gets the name of the place.
      /// </summary>
      public String Name
      {
         get
         {
            return this.name;
         }
      }

      /// <summary>
      /// Gets the parent for the place.
      /// </summary>
      public Place Parent
      {
         get
         {
            return this.parent;
         }
      }

      /// <summary>
      /// Gets the place identification value.
      /// </summary>
      public int PlaceId
      {
         get
         {
            return this.placeId;
         }
      }

      /// <summary>
      /// Gets the population tier of the place.
      /// </summary>
      public byte PopulationTier
      {
         get
         {
            return this.populationTier;
         }
      }

      /// <summary>
      /// Gets the weight assigned to the place.
      /// </summary>
      /// <remarks>
      /// Normalized weight.  0 - 100, 255 = not defined.  
      /// </remarks>
      public byte Weight
      {
         get
         {
            return this.weight;
         }
      }

      /// <summary>
      /// FLags.
      /// </summary>
      [Flags]
      private enum PlaceFlags : byte
      {
         /// <summary>
         /// All.
         /// </summary>
         All = 0xFF,

         /// <summary>
         /// Latitude longitude.
         /// </summary>
         LatitudeLongitude = 0x1,

         /// <summary>
         /// No flags set.
         /// </summary>
         None = 0x0,

         /// <summary>
         /// Parent exists.
         /// </summary>
         Parent = 0x4,

         /// <summary>
         /// Population tier.
         /// </summary>
         PopulationTier = 0x8,

         /// <summary>
         /// Weight.
         /// </summary>
         Weight = 0x2
      }
   }
}
