using System;
using System.Collections.Generic;
using Augmentation.Shared.Utility;

namespace Augmentation.Authorities.PlaceAuthority
{
	/// <summary>
	/// Holds one reading of the text's place terms, with counts per level index 0 to 9 kept in step
	/// with results and guesses.
	/// </summary>
	public class PlaceParserList
	{
		public void Add(PlaceGuess guess)
		{
			guesses.Add(guess);
			int[] array = levelCounts;
			byte levelIndex = Place.GetLevelIndex(guess.Level);
			array[(int)levelIndex]++;
		}

		public void Add(PlaceResult place)
		{
			results.Add(place);
			int[] array = levelCounts;
			byte levelIndex = place.Place.LevelIndex;
			array[(int)levelIndex]++;
		}

		public void Add(PlaceNode node, Word word)
		{
			terms.Add(new PlaceTerm(word, node));
		}

		/// <summary>
		/// Runs only once per list; guesses are made for unmatched terms from the last term back,
		/// each one below the level of the term after it.
		/// </summary>
		internal void AddGuesses(byte levelIndex)
		{
			if (guesses.Count != 0)
			{
				return;
			}
			for (int i = terms.Count - 1; i >= 0; i--)
			{
				PlaceTerm placeTerm = terms[i];
				if (placeTerm.Node != null)
				{
					continue;
				}
				byte b;
				// Levels move down in steps: below 3 gives 3, then 5, then 7; the first term jumps
				// straight to 8. At 8 or more no further guess is made.
				if (levelIndex < 3)
				{
					b = 3;
				}
				else if (levelIndex < 5)
				{
					if (i == 0)
					{
						b = 8;
					}
					else
					{
						b = 5;
					}
				}
				else if (levelIndex < 7)
				{
					if (i == 0)
					{
						b = 8;
					}
					else
					{
						b = 7;
					}
				}
				else
				{
					if (levelIndex >= 8)
					{
						return;
					}
					b = 8;
				}
				// The guessed level becomes the reference for the next earlier term, so "x, y, z"
				// with z at level 2 makes z 3, y 5, x 8.
				levelIndex = b;
				if (placeTerm.Word.Text.Length > 0)
				{
					guesses.Add(new PlaceGuess(placeTerm.Word, Place.GetLevel(levelIndex)));
				}
			}
		}

		public void AddHierarchy()
		{
			for (int i = 0; i < results.Count; i++)
			{
				PlaceResult placeResult = results[i];
				if (placeResult.Word != null)
				{
					// Walks up from each named result and inserts any missing ancestor as a
					// word-less result.
					for (Place parent = results[i].Place.Parent; parent != null; parent = parent.Parent)
					{
						if (!Contains(parent))
						{
							int[] array = levelCounts;
							byte levelIndex = parent.LevelIndex;
							array[(int)levelIndex]++;
							PlaceResult parent2 = placeResult;
							placeResult = new PlaceResult(parent, null, null);
							int j;
							// Inserts after the last result whose level is not deeper, keeping
							// results ordered from broad to specific.
							for (j = results.Count - 1; j >= 0; j--)
							{
								if (results[j].Place.LevelIndex <= placeResult.Place.LevelIndex)
								{
									break;
								}
							}
							results.Insert(++j, placeResult);
							// The new ancestor is spliced between the child and its former parent
							// in the chain.
							PlaceResult parent3 = parent2.parent;
							parent2.parent = placeResult;
							placeResult.parent = parent3;
						}
					}
				}
			}
		}

		public void Clear()
		{
			terms.Clear();
			results.Clear();
			guesses.Clear();
			Array.Clear(levelCounts, 0, levelCounts.Length);
		}

		public bool Contains(Place place)
		{
			for (int i = 0; i < results.Count; i++)
			{
				if (results[i].Place.Equals(place))
				{
					return true;
				}
			}
			return false;
		}

		public List<PlaceResult> GetMostSpecificPlaces()
		{
			List<PlaceResult> list = new List<PlaceResult>();
			// Looks from level 9 down to 1 and returns only results at the first level present;
			// level 0 is never returned.
			for (byte b = 9; b >= 1; b -= 1)
			{
				if (levelCounts[(int)b] > 0)
				{
					using (List<PlaceResult>.Enumerator enumerator = results.GetEnumerator())
					{
						while (enumerator.MoveNext())
						{
							PlaceResult placeResult = enumerator.Current;
							if (placeResult.Place.LevelIndex == b)
							{
								list.Add(placeResult);
							}
						}
						return list;
					}
				}
			}
			return list;
		}

		public PlaceResult GetParent(Place place, byte levelIndex)
		{
			for (int i = 0; i < results.Count; i++)
			{
				Place place2 = results[i].Place;
				if (place2.LevelIndex == levelIndex && place.HasParent(place2))
				{
					return results[i];
				}
			}
			return null;
		}

		public bool HasAmbiguity()
		{
			// Any guess, or two or more places at the same level, counts as ambiguous.
			if (HasGuesses)
			{
				return true;
			}
			int[] array = levelCounts;
			for (int i = 0; i < array.Length; i++)
			{
				if (array[i] > 1)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Prefers deeper hierarchies, then a lower (broader) top level, then fewer linked results;
		/// a full tie returns true.
		/// </summary>
		public bool HasBetterResults(PlaceParserList otherList)
		{
			int num = 0;
			int num2 = 0;
			// Starts at 255 so any real level is lower.
			ushort num3 = byte.MaxValue;
			int num4 = 0;
			int num5 = 0;
			ushort num6 = byte.MaxValue;
			for (int i = 0; i < results.Count; i++)
			{
				PlaceResult placeResult = results[i];
				if (placeResult.LevelsInHierarchy != 0)
				{
					num++;
					if (placeResult.LevelsInHierarchy > num2)
					{
						num2 = (int)placeResult.LevelsInHierarchy;
					}
					if (placeResult.LowestLevelInHierarchy < num3)
					{
						num3 = placeResult.LowestLevelInHierarchy;
					}
				}
			}
			for (int j = 0; j < otherList.results.Count; j++)
			{
				PlaceResult placeResult2 = otherList.results[j];
				if (placeResult2.LevelsInHierarchy != 0)
				{
					num4++;
					if (placeResult2.LevelsInHierarchy > num5)
					{
						num5 = (int)placeResult2.LevelsInHierarchy;
					}
					if (placeResult2.LowestLevelInHierarchy < num6)
					{
						num6 = placeResult2.LowestLevelInHierarchy;
					}
				}
			}
			if (num2 > num5)
			{
				return true;
			}
			if (num2 < num5)
			{
				return false;
			}
			if (num3 < num6)
			{
				return true;
			}
			if (num3 > num6)
			{
				return false;
			}
			return num <= num4;
		}

		public bool HasParent(Place place)
		{
			// 255 stands for any level.
			return HasParent(place, byte.MaxValue);
		}

		public bool HasParent(Place place, byte levelIndex)
		{
			for (int i = 0; i < results.Count; i++)
			{
				Place place2 = results[i].Place;
				if (levelIndex == byte.MaxValue || place2.LevelIndex == levelIndex)
				{
					if (place.HasParent(place2))
					{
						return true;
					}
				}
			}
			return false;
		}

		public List<PlaceGuess> Guesses
		{
			get
			{
				return guesses;
			}
		}

		public bool HasGuesses
		{
			get
			{
				return guesses.Count > 0;
			}
		}

		public bool HasResults
		{
			get
			{
				return results.Count > 0;
			}
		}

		public int[] LevelCounts
		{
			get
			{
				return levelCounts;
			}
		}

		public List<PlaceResult> Results
		{
			get
			{
				return results;
			}
		}

		public List<PlaceTerm> Terms
		{
			get
			{
				return terms;
			}
		}

		private List<PlaceGuess> guesses = new List<PlaceGuess>();

		private int[] levelCounts = new int[10];

		private List<PlaceResult> results = new List<PlaceResult>();

		private List<PlaceTerm> terms = new List<PlaceTerm>();
	}
}
