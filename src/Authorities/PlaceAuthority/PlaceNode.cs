namespace Augmentation.Authorities.PlaceAuthority
{
   using System;
   using System.Collections.Generic;
   using System.IO;

   using Augmentation.Shared.Utility;

   /// <summary>
   /// Represents a node - a collection of Places
   /// </summary>
   /// <remarks>
   /// A node which represents multiple Places will have all of 
   /// the same display name, but represent different place IDs with 
   /// different level types.
   /// </remarks>
   [Serializable]
   public class PlaceNode
   {
      /// <summary>
      /// Array of adjacency ranks.
      /// </summary>
      private Int32[] adjacencies;

      /// <summary>
      /// Dictionary.
      /// </summary>
      private Dictionary<int, DictionaryValue> dictionary;

      /// <summary>
      /// Flag for node, whether to store adjacencies.
      /// </summary>
      private const Byte flagAdjacencies = 0x4;

      /// <summary>
      /// Private backing field for the <see cref="HighestLevelIndex"/> property.
      /// </summary>
      private Byte highestLevelIndex;

      /// <summary>
      /// Private backing field for the <see cref="Levels"/> property.
      /// </summary>
      private PlaceLevel levels;

      /// <summary>
      /// Private backing field for the <see cref="LowestLevelIndex"/> property.
      /// </summary>
      private Byte lowestLevelIndex;

      /// <summary>
      /// Maximum number of places to store as a list lookup.  If more places
      /// use a dictionary.
      /// </summary>
      private const Int32 maximumListLookupCount = 15;

      /// <summary>
      /// Private backing field for the <see cref="Places"/> property.
      /// </summary>
      private Place[] places;

      /// <summary>
      /// Initializes a new instance of the <see cref="PlaceNode"/> class.
      /// </summary>
      public PlaceNode()
      {
         // Lowest starts at the maximum byte value and highest at 0, so the first Add sets both
         // bounds.
         this.places = new Place[0];
         this.lowestLevelIndex = Byte.MaxValue;
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="PlaceNode"/> class for the given Place.
      /// </summary>
      /// <param name="place">First Place.</param>
      public PlaceNode(Place place)
      {
         this.places = new Place[0];
         this.lowestLevelIndex = Byte.MaxValue;

         this.Add(place);
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="PlaceNode"/> class using the given BinaryReader.
      /// </summary>
      /// <param name="reader">BinaryReader from which to load.</param>
      public PlaceNode(BinaryReader reader)
      {
         this.places = new Place[0];
         this.lowestLevelIndex = Byte.MaxValue;

         // The field order must mirror ToBinary: flags, level mask, lowest, highest, count,
         // places, then the optional adjacencies.
         Byte flags = reader.ReadByte();
         this.levels = (PlaceLevel)reader.ReadUInt16();
         this.lowestLevelIndex = reader.ReadByte();
         this.highestLevelIndex = reader.ReadByte();

         this.places = new Place[Binary.Read7BitEncodedInt(reader)];
         // Nodes with more than 15 places also get an id-to-index dictionary. Smaller nodes are
         // searched linearly in IndexOf.
         if (this.places.Length > PlaceNode.maximumListLookupCount)
         {
            this.dictionary = new Dictionary<Int32, DictionaryValue>(this.places.Length);

            for (Int32 i = 0; i < this.places.Length; i++)
            {
               Place place = new Place(reader);
               // Dictionary.Add throws if two places in the stream share an id.
               this.dictionary.Add(place.PlaceId, new DictionaryValue(i, place));
               this.places[i] = place;
            }
         }
         else
         {
            for (Int32 i = 0; i < this.places.Length; i++)
            {
               this.places[i] = new Place(reader);
            }
         }

         if ((flags & PlaceNode.flagAdjacencies) != 0)
         {
            Int32 adjacenciesLength = Binary.Read7BitEncodedInt(reader);
            // A zero length leaves adjacencies null, the same as when the flag is absent.
            if (adjacenciesLength > 0)
            {
               this.adjacencies = new Int32[adjacenciesLength];

               for (Int32 i = 0; i < adjacenciesLength; i++)
               {
                  this.adjacencies[i] = Binary.Read7BitEncodedInt(reader);
               }
            }
         }
      }

      /// <summary>
      /// Initializes a new instance of the <see cref="PlaceNode"/> class for the given Place and array of adjacency ranks.
      /// </summary>
      /// <param name="place">First Place.</param>
      /// <param name="adjacencies">Array of adjacency rankings.</param>
      public PlaceNode(Place place, Int32[] adjacencies)
      {
         this.places = new Place[0];
         this.lowestLevelIndex = Byte.MaxValue;
         
         this.Add(place);
         this.adjacencies = adjacencies;
      }

      /// <summary>
      /// Adds the place.
      /// </summary>
      /// <param name="place">Place to add.</param>
      /// <returns>False if already contains the given place, otherwise true.</returns>
      public Boolean Add(Place place)
      {
         return this.Add(place, -1);
      }

      /// <summary>
      /// Adds the place.
      /// </summary>
      /// <param name="place">Place to add.</param>
      /// <param name="index">Override or add at given index, -1 for add.</param>
      /// <returns>False if already contains the given place, otherwise true.</returns>
      public Boolean Add(Place place, Int32 index)
      {
         // The duplicate check, which uses Equals and so compares ids, applies only when
         // appending. Writing at an explicit index never checks for duplicates.
         if ((index < 0) && (Array.IndexOf(this.places, place) >= 0))
         {
            return false;
         }

         if (index < 0)
         {
            Array.Resize(ref this.places, this.places.Length + 1);
            this.places[this.places.Length - 1] = place;
         }
         else
         {
            if (this.dictionary != null && this.places[index] != null)
            {
               this.dictionary.Remove(this.places[index].PlaceId);
            }

            this.places[index] = place;
         }

         if (this.dictionary != null)
         {
            this.dictionary[place.PlaceId] = new DictionaryValue((index < 0) ? this.places.Length - 1 : index, place);
         }

         // The level mask and the index bounds only ever grow. Overwriting an index never removes
         // the replaced place's level from them.
         this.levels |= place.Level;

         if (place.LevelIndex < this.lowestLevelIndex)
         {
            this.lowestLevelIndex = place.LevelIndex;
         }

         if (place.LevelIndex > this.highestLevelIndex)
         {
            this.highestLevelIndex = place.LevelIndex;
         }

         return true;
      }

      /// <summary>
      /// Determines whether this instance contains the given place.
      /// </summary>
      /// <param name="place">Place.</param>
      /// <returns>True if contains the given place, otherwise false.</returns>
      public Boolean Contains(Place place)
      {
         // The cheap level-mask test rules out most misses before any search by id.
         return this.ContainsLevel(place.Level) && (this.IndexOf(place.PlaceId) >= 0);
      }

      /// <summary>
      /// Determines whether this instance contains a place with the given place identification value.
      /// </summary>
      /// <param name="placeId">Place ID.</param>
      /// <returns>True if contains the given place, otherwise false.</returns>
      public Boolean Contains(Int32 placeId)
      {
         return this.IndexOf(placeId) >= 0;
      }

      /// <summary>
      /// Determines whether this instance contains a place at the given level.
      /// </summary>
      /// <param name="level">Place level.</param>
      /// <returns>True if contains a place at the given level, otherwise false.</returns>
      public Boolean ContainsLevel(PlaceLevel level)
      {
         return (this.levels & level) != 0;
      }

      /// <summary>
      /// Determines whether contains a parent of the given place.
      /// </summary>
      /// <param name="place">Place.</param>
      /// <returns>True if contains a parent of the given place, otherwise false.</returns>
      public Boolean ContainsParent(Place place)
      {
         for (Place parent = place.Parent; parent != null; parent = parent.Parent)
         {
            // Parents above the node's lowest level index cannot be members, so the upward walk
            // stops there. This assumes ancestors have decreasing level indexes.
            if (parent.LevelIndex < this.lowestLevelIndex)
            {
               break;
            }

            if (this.Contains(parent))
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Dtermines whether contains parent.
      /// </summary>
      /// <param name="place">Place.</param>
      /// <param name="parentLevelIndex">Parent level index.</param>
      /// <returns>True if contains a parent of the given place, otherwise false.</returns>
      public Boolean ContainsParent(Place place, Byte parentLevelIndex)
      {
         for (Place parent = place.Parent; parent != null; parent = parent.Parent)
         {
            if (parent.LevelIndex < this.lowestLevelIndex)
            {
               break;
            }

            // Once the walk passes above the requested level no parent at that level remains, so
            // the search ends.
            if (parent.LevelIndex < parentLevelIndex)
            {
               break;
            }

            if (parent.LevelIndex == parentLevelIndex && this.Contains(parent))
            {
               return true;
            }
         }

         return false;
      }

      /// <summary>
      /// Gets places that are children of the given place.
      /// </summary>
      /// <param name="place">Place.</param>
      /// <param name="children">Place children.</param>
      public void GetChildren(Place place, List<Place> children)
      {
         children.Clear();

         for (Int32 i = 0; i < this.places.Length; i++)
         {
            Place current = this.places[i];
            // A place counts as a child if the given place appears anywhere in its ancestor chain,
            // not only as its direct parent.
            if (current.HasParent(place))
            {
               children.Add(current);
            }
         }
      }

      /// <summary>
      /// Gets the index (the ordinal position) of the given place within this instance 
      /// or negative one (-1) if the place is not a member.
      /// </summary>
      /// <param name="place">Place.</param>
      /// <returns>Index.</returns>
      public Int32 IndexOf(Place place)
      {
         return this.ContainsLevel(place.Level) ? this.IndexOf(place.PlaceId) : -1;
      }

      /// <summary>
      /// Gets the index (the ordinal position) of a place that has the given
      /// place identification value or negative one (-1) if the place is not a member.
      /// </summary>
      /// <param name="placeId">Place ID.</param>
      /// <returns>Index.</returns>
      public Int32 IndexOf(Int32 placeId)
      {
         if (this.dictionary == null)
         {
            // The loop does not skip null entries, so slots left empty by SetCapacity throw
            // NullReferenceException here.
            for (Int32 i = 0; i < places.Length; i++)
            {
               if (this.places[i].PlaceId == placeId)
               {
                  return i;
               }
            }
         }
         else
         {
            DictionaryValue value;

            if (this.dictionary.TryGetValue(placeId, out value))
            {
               return value.Index;
            }
         }

         return -1;
      }

      /// <summary>
      /// Merges the given node with this instance.
      /// </summary>
      /// <param name="node">PlaceNode.</param>
      public void Merge(PlaceNode node)
      {
         if (node != null)
         {
            foreach (Place place in node.Places)
            {
               this.Add(place);
            }
         }
      }

      /// <summary>
      /// Sets the capacity.
      /// </summary>
      /// <param name="capacity">Capacity.</param>
      public void SetCapacity(int capacity)
      {
         // Growing the array leaves null slots to be filled with Add(place, index). Shrinking it
         // drops places without updating levels or bounds.
         Array.Resize(ref this.places, capacity);
      }

      /// <summary>
      /// Writes the binary for the given writer.
      /// </summary>
      /// <param name="writer">Writer.</param>
      public void ToBinary(BinaryWriter writer)
      {
         Byte flags = 0;

         if (this.adjacencies != null && this.adjacencies.Length > 0)
         {
            flags |= PlaceNode.flagAdjacencies;
         }

         writer.Write(flags);
         writer.Write((UInt16)this.levels);
         writer.Write(this.lowestLevelIndex);
         writer.Write(this.highestLevelIndex);
         Binary.Write7BitEncodedInt(writer, this.places.Length);

         // A sorted copy of the places is written, ordered by level index then id, so index
         // positions held earlier, including those in the lookup dictionary, still match.
         Place[] sorted = (Place[])this.places.Clone();
         Array.Sort(sorted);

         foreach (Place place in sorted)
         {
            place.ToBinary(writer);
         }

         if ((flags & PlaceNode.flagAdjacencies) != 0)
         {
            Binary.Write7BitEncodedInt(writer, this.adjacencies.Length);

            // The adjacency array is also sorted in place, so any pairing between an adjacency and
            // a place position is lost.
            Array.Sort(this.adjacencies);

            foreach (Int32 adjacency in this.adjacencies)
            {
               Binary.Write7BitEncodedInt(writer, adjacency);
            }
         }
      }

      /// <summary>
      /// Overrides ToString.
      /// </summary>
      /// <returns>Value.</returns>
      public override String ToString()
      {
         return String.Format(
            "Count: {0}, Levels: {1}, Lowest Level: {2}, Highest Level: {3}, Dictionary: {4}",
            this.places.Length,
            this.levels,
            this.lowestLevelIndex,
            this.highestLevelIndex,
            (this.dictionary != null));
      }

      /// <summary>
      /// Gets the array of adjacency ranks for the places, or null if none.
      /// </summary>
      /// <remarks>
      /// Each element is the adjacency rabnk for the given places.
      /// </remarks>
      public Int32[] Adjacencies
      {
         get
         {
            return this.adjacencies;
         }
      }

      /// <summary>
      /// Gets the value of the place with the highest level in the node.
      /// </summary>
      public Byte HighestLevelIndex
      {
         get
         {
            return this.highestLevelIndex;
         }
      }

      /// <summary>
      /// Gets the place levels contained within this node.
      /// </summary>
      public PlaceLevel Levels
      {
         get
         {
            return this.levels;
         }
      }

      /// <summary>
      /// Gets the value of the place with the lowest level in the node.
      /// </summary>
      public Byte LowestLevelIndex
      {
         get
         {
            return this.lowestLevelIndex;
         }
      }

      /// <summary>
      /// Gets places within this node.
      /// </summary>
      /// <remarks>
      /// Each place within the array has a common display name, but has
      /// a different level (state, county, city).  Or similar to python, 
      /// a node can be viewed as each node having one display name,
      /// but you can have different identities, with each having a different source.
      /// </remarks>
      public Place[] Places
      {
         get
         {
            return this.places;
         }
      }

      /// <summary>
      /// For quick lookups for many places.
      /// </summary>
      private class DictionaryValue
      {
         /// <summary>
         /// Array index for the associated place.
         /// </summary>
         private Int32 index;

         /// <summary>
         /// Associated place.
         /// </summary>
         private Place place;

         /// <summary>
         /// Initializes a new instance of the DictionaryValue class for the given index and place.
         /// </summary>
         /// <param name="index">Array index for the associated place.</param>
         /// <param name="place">Associated place.</param>
         public DictionaryValue(int index, Place place)
         {
            this.index = index;
            this.place = place;
         }

         /// <summary>
         /// Gets the array index for the associated place.
         /// </summary>
         public Int32 Index
         {
            get
            {
               return this.index;
            }
         }

         /// <summary>
         /// Gets the associated place.
         /// </summary>
         public Place Place
         {
            get
            {
               return this.place;
            }
         }
      }
   }
}
