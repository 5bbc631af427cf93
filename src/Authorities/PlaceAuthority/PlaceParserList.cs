/*
 * Collects the outcome of parsing one place string: raw terms with their matched nodes, resolved
 * PlaceResult entries, and level guesses for unmatched terms. levelCounts is indexed by place
 * level index 0 to 9. Add and AddHierarchy keep it in step, and it drives GetMostSpecificPlaces
 * and HasAmbiguity. Callers add terms and results, then may call AddHierarchy to fill in missing
 * ancestors and AddGuesses to label unmatched words. Clear resets all four collections so the list
 * can be reused.
 */
using System;
using System.Collections.Generic;
using Augmentation.Shared.Utility;

namespace Augmentation.Authorities.PlaceAuthority
{
	public class PlaceParserList
	{
		public void Add(PlaceGuess guess)
		{
			guesses.Add(guess);
			levelCounts[Place.GetLevelIndex(guess.Level)]++;
		}

		public void Add(PlaceResult place)
		{
			results.Add(place);
			levelCounts[place.Place.LevelIndex]++;
		}

		public void Add(PlaceNode node, Word word)
		{
			terms.Add(new PlaceTerm(word, node));
		}

		/// <summary>
		/// Does nothing if guesses already exist. Walks the terms from last to first, skips matched
		/// ones, and gives each unmatched term a deeper level than the one before; the first term
		/// jumps to 8. With levelIndex 2 and three unmatched terms, the last gets 3, the middle 5
		/// and the first 8. Empty words still advance the level but add no guess, and these guesses
		/// are not counted in levelCounts.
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
				byte guessIndex;
				if (levelIndex < 3)
				{
					guessIndex = 3;
				}
				else if (levelIndex < 5)
				{
					if (i == 0)
					{
						guessIndex = 8;
					}
					else
					{
						guessIndex = 5;
					}
				}
				else if (levelIndex < 7)
				{
					if (i == 0)
					{
						guessIndex = 8;
					}
					else
					{
						guessIndex = 7;
					}
				}
				else
				{
					if (levelIndex >= 8)
					{
						// No level deeper than 8 is guessed, so the walk stops here.
						return;
					}
					guessIndex = 8;
				}
				levelIndex = guessIndex;
				if (placeTerm.Word.Text.Length > 0)
				{
					guesses.Add(new PlaceGuess(placeTerm.Word, Place.GetLevel(levelIndex)));
				}
			}
		}

		/// <summary>
		/// For each result that came from a word, walks its Place parents and inserts a word-less
		/// PlaceResult for each ancestor not already present. Each new result is spliced into the
		/// parent chain between the child and the child's former parent, so the next ancestor links
		/// above it. Inserted results have no word, so the outer loop skips them.
		/// </summary>
		public void AddHierarchy()
		{
			for (int i = 0; i < results.Count; i++)
			{
				PlaceResult placeResult = results[i];
				if (placeResult.Word != null)
				{
					for (Place parent = results[i].Place.Parent; parent != null; parent = parent.Parent)
					{
						if (!Contains(parent))
						{
							levelCounts[parent.LevelIndex]++;
							PlaceResult child = placeResult;
							placeResult = new PlaceResult(parent, null, null);
							int j;
							// Inserts after the last result whose level index is not greater than
							// the ancestor's, which keeps results in level order if they were
							// already ordered.
							for (j = results.Count - 1; j >= 0; j--)
							{
								if (results[j].Place.LevelIndex <= placeResult.Place.LevelIndex)
								{
									break;
								}
							}
							results.Insert(++j, placeResult);
							PlaceResult formerParent = child.parent;
							child.parent = placeResult;
							placeResult.parent = formerParent;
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

		/// <summary>
		/// Checks level indexes 9 down to 1 and returns every result at the first level with a
		/// nonzero count. Level 0 is never returned; an empty list means no counted level from 1 to
		/// 9.
		/// </summary>
		public List<PlaceResult> GetMostSpecificPlaces()
		{
			List<PlaceResult> list = new List<PlaceResult>();
			for (byte levelIndex = 9; levelIndex >= 1; levelIndex--)
			{
				if (levelCounts[levelIndex] > 0)
				{
					foreach (PlaceResult placeResult in results)
					{
						if (placeResult.Place.LevelIndex == levelIndex)
						{
							list.Add(placeResult);
						}
					}
					return list;
				}
			}
			return list;
		}

		public PlaceResult GetParent(Place place, byte levelIndex)
		{
			for (int i = 0; i < results.Count; i++)
			{
				Place resultPlace = results[i].Place;
				if (resultPlace.LevelIndex == levelIndex && place.HasParent(resultPlace))
				{
					return results[i];
				}
			}
			return null;
		}

		public bool HasAmbiguity()
		{
			if (HasGuesses)
			{
				return true;
			}
			for (int i = 0; i < levelCounts.Length; i++)
			{
				if (levelCounts[i] > 1)
				{
					return true;
				}
			}
			return false;
		}

		/// <summary>
		/// Ignores results whose LevelsInHierarchy is zero. This list wins on a deeper hierarchy,
		/// then on a smaller lowest level, then on having no more results than the other, so equal
		/// lists return true.
		/// </summary>
		public bool HasBetterResults(PlaceParserList otherList)
		{
			int resultCount = 0;
			int mostLevels = 0;
			ushort lowestLevel = byte.MaxValue;
			int otherResultCount = 0;
			int otherMostLevels = 0;
			ushort otherLowestLevel = byte.MaxValue;
			for (int i = 0; i < results.Count; i++)
			{
				PlaceResult placeResult = results[i];
				if (placeResult.LevelsInHierarchy != 0)
				{
					resultCount++;
					if (placeResult.LevelsInHierarchy > mostLevels)
					{
						mostLevels = placeResult.LevelsInHierarchy;
					}
					if (placeResult.LowestLevelInHierarchy < lowestLevel)
					{
						lowestLevel = placeResult.LowestLevelInHierarchy;
					}
				}
			}
			for (int j = 0; j < otherList.results.Count; j++)
			{
				PlaceResult otherResult = otherList.results[j];
				if (otherResult.LevelsInHierarchy != 0)
				{
					otherResultCount++;
					if (otherResult.LevelsInHierarchy > otherMostLevels)
					{
						otherMostLevels = otherResult.LevelsInHierarchy;
					}
					if (otherResult.LowestLevelInHierarchy < otherLowestLevel)
					{
						otherLowestLevel = otherResult.LowestLevelInHierarchy;
					}
				}
			}
			if (mostLevels > otherMostLevels)
			{
				return true;
			}
			if (mostLevels < otherMostLevels)
			{
				return false;
			}
			if (lowestLevel < otherLowestLevel)
			{
				return true;
			}
			if (lowestLevel > otherLowestLevel)
			{
				return false;
			}
			return resultCount <= otherResultCount;
		}

		public bool HasParent(Place place)
		{
			return HasParent(place, byte.MaxValue);
		}

		/// <summary>
		/// byte.MaxValue is a wildcard that matches results at any level.
		/// </summary>
		public bool HasParent(Place place, byte levelIndex)
		{
			for (int i = 0; i < results.Count; i++)
			{
				Place resultPlace = results[i].Place;
				if (levelIndex == byte.MaxValue || resultPlace.LevelIndex == levelIndex)
				{
					if (place.HasParent(resultPlace))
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
