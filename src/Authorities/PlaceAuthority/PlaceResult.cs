/*
 * Records one place found in a parse, the word that produced it (null for ancestors added by
 * PlaceParserList.AddHierarchy), and a link to its parent result.
 */
using Augmentation.Shared.Utility;

namespace Augmentation.Authorities.PlaceAuthority
{
	public class PlaceResult
	{
		public PlaceResult(Place place, Word word, PlaceResult parent)
		{
			this.place = place;
			this.word = word;
			this.parent = parent;
			// Starts as a one-level hierarchy whose lowest level is the place's own; callers
			// update both values through the setters.
			levelsInHierarchy = 1;
			lowestLevelInHierarchy = place.LevelIndex;
		}

		public override string ToString()
		{
			return string.Format("Word: {0}, Place: {1}", word, place);
		}

		public byte LevelsInHierarchy
		{
			get
			{
				return levelsInHierarchy;
			}
			set
			{
				levelsInHierarchy = value;
			}
		}

		public ushort LowestLevelInHierarchy
		{
			get
			{
				return lowestLevelInHierarchy;
			}
			set
			{
				lowestLevelInHierarchy = value;
			}
		}

		private byte levelsInHierarchy;

		private ushort lowestLevelInHierarchy;

		/// <summary>
		/// Internal so PlaceParserList can rewire the chain when it inserts ancestors.
		/// </summary>
		internal PlaceResult parent;

		public PlaceResult Parent
		{
			get
			{
				return parent;
			}
		}

		private Place place;

		public Place Place
		{
			get
			{
				return place;
			}
		}

		private Word word;

		public Word Word
		{
			get
			{
				return word;
			}
			set
			{
				word = value;
			}
		}
	}
}
