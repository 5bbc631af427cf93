using System;
using System.Collections.Generic;
using Augmentation.Shared.Utility;
using System.Threading;
using System.Linq;

namespace Augmentation.Authorities.PlaceAuthority
{
	/// <summary>
	/// Parses and normalizes user-provided place information.
	/// </summary>
	public class PlaceParser : TextParser
	{
		/// <summary>
		/// Terms in this set are only accepted when they stand alone between commas; otherwise
		/// ValidTerm rejects them so ordinary short words are not matched as places.
		/// </summary>
		private static readonly HashSet<string> abbreviations;
		/// <summary>
		/// Text from the first '(' or '[' onward is dropped before lookup, so bracketed notes never
		/// take part in matching.
		/// </summary>
		private static readonly Char[] deletePastCharacters = {'(', '['};
		private Place globalPlace;
		private PlaceLevel level = PlaceLevel.All;
		private IPlaceLookup lookup;
		private Boolean matchAllLevelsOnLastTerm;
		/// <summary>
		/// Byte.MaxValue means no level-index limit; ParseFreeText lowers it for one call and
		/// restores it in its finally block.
		/// </summary>
		private Byte maxLevelIndex = Byte.MaxValue;
		private Boolean preferCities = true;
		/// <summary>
		/// This list is shared by every parse call on the instance, so each call clears it first;
		/// synchronized calls replace it with a new list instead.
		/// </summary>
		private PlaceParserList results = new PlaceParserList();
		private Boolean synchronized;

		/// <summary>
		/// Initializes the place parser with the specified lookup interface.
		/// </summary>
		/// <param name="lookup"></param>
		public PlaceParser(IPlaceLookup lookup) : base(11)
		{
			if (lookup == null) throw new ArgumentNullException("Cannot pass a null lookup interface to the place parser");
			this.lookup = lookup;
			// The base class calls back into ProcessTerm for every word it splits out of the text.
			ProcessTermMethod = ProcessTerm;
		}

		/// <summary>
		/// Gets/sets a global place.  Results will all be children of this place.
		/// </summary>
		public Place GlobalPlace { get { return globalPlace; } set { globalPlace = value; } }

		/// <summary>
		/// Gets the lookup interface being used.
		/// </summary>
		public IPlaceLookup LookupInterface { get { return lookup; } }

		/// <summary>
		/// Gets/sets whether or not a ParseRightToLeft should match all
		/// levels on the last term, versus just single matches.
		/// </summary>
		public Boolean MatchAllLevelsOnLastTerm { get { return matchAllLevelsOnLastTerm; } set { matchAllLevelsOnLastTerm = value; } }

		/// <summary>
		/// Gets/sets whether or not PlaceParser should give preference
		/// to cities if it encounters a situation where the parsing
		/// could link to either a city or a 
		/// </summary>
		public Boolean PreferCities { get { return preferCities; } set { preferCities = value; } }

		/// <summary>
		/// Gets/sets whether or not PlaceParser is synchronized, which can
		/// take a while to wait around if other threads are using the
		/// synchronized version.  Not using the synchronized version will
		/// cause the result list to be cleared out before returning.
		/// </summary>
		public Boolean Synchronized { get { return synchronized; } set { synchronized = value; } }

		static PlaceParser()
		{
			abbreviations = new HashSet<string>(StringComparer.OrdinalIgnoreCase);
			abbreviations.Add("CO");
			abbreviations.Add("IN");
			abbreviations.Add("ON");
			abbreviations.Add("OR");
			abbreviations.Add("OF");
			abbreviations.Add("AS");
			abbreviations.Add("AND");
			abbreviations.Add("DE");
		}

		/// <summary>
		/// Builds terms from comma-split pieces and inserts them at the front of the term list, in
		/// order. Offsets count one delimiter after each piece but the last; for example, pieces
		/// "A" and "BC" get offsets 0 and 2.
		/// </summary>
		private void AddTerms(String[] parsedWords, PlaceParserList list)
		{
			int index = 0;
			int last = parsedWords.Length - 1;
			int resultIndex = 0;

			for (int i = 0; i <= last; i++)
			{
				String word = parsedWords[i];
				int length = word.Length;

				// Offsets and lengths come from the raw piece, taken before normalization, so they
				// still point into the original text.
				word = GlobalStringComparer.Instance.Normalize(word);
				list.Terms.Insert(resultIndex++, new PlaceTerm(new Word(word, text, index, length), null));

				index += length;
				// +1 for each delimiter, since they have to be present by definition regardless of what term was
				if (i < last) index++;
			}
		}

		/// <summary>
		/// Removes the specified characters from the place string and
		/// anything after it, returning the place string without
		/// any of that information.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		internal String DeleteAfterCharacters(String text)
		{
			int index = text.IndexOfAny(deletePastCharacters);

			// Cutting happens only when index > 0; a string that begins with '(' or '[' is
			// returned unchanged rather than emptied.
			if (index > 0)
			{
				text = text.Substring(0, index).Trim();
			}

			return text;
		}

		private Boolean HasParent(Place place, List<Place> list)
		{
			for (int i = 0; i < list.Count; i++)
			{
				if (place.HasParent(list[i])) return true;
			}

			return false;
		}

		/// <summary>
		/// Infers places that are above places listed in the list to provide fallback places.
		/// </summary>
		/// <param name="places"></param>
		public void InferHierarchy(List<Place> places)
		{
			// The count is taken before the loop, so parents added during the loop are not walked
			// again. Each original place still climbs its own full chain.
			int c = places.Count;
			for (int i = 0; i < c; i++)
			{
				Place place = places[i];
				while ((place = place.Parent) != null)
				{
					if (!places.Contains(place))
					{
						places.Add(place);
					}
				}
			}
		}

		/// <summary>
		/// Determines if a term is invalid in free-text analysis, based on
		/// length and spelling.
		/// </summary>
		/// <param name="word"></param>
		/// <returns></returns>
		private Boolean IsInvalidFreeTextWord(Word word)
		{
			// Words shorter than four characters, and the single listed name, are never kept as
			// free-text matches.
			return word.Text.Length < 4 || word.Text.Equals("mary", StringComparison.OrdinalIgnoreCase);
		}

		private Boolean IsProbablyFreeText(String text)
		{
			// Text is treated as free text when it is longer than 75 characters, contains any
			// digit, or has more than 4 commas or more than 20 whitespace characters.
			if (text.Length > 75)
			{
				return true;
			}

			int commaCount = 0;
			int spaceCount = 0;

			for (int i = 0; i < text.Length; i++)
			{
				if (Char.IsDigit(text[i])) return true;

				Char c = text[i];

				if (Char.IsWhiteSpace(c)) spaceCount++;
				else if (c == ',') commaCount++;
			}

			if (commaCount <= 4 && spaceCount <= 20)
			{
				return false;
			}

			return true;
		}

		/// <summary>
		/// Looks up a term that may have a matched place.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="level"></param>
		/// <returns></returns>
		public PlaceParserList Lookup(String text, PlaceLevel level)
		{
			return Lookup(text, level, null);
		}

		/// <summary>
		/// Looks up a term that may have a matched place.  The optional
		/// parent list will be used to restrict results (for example,
		/// is used to restrict which cities match a given state).
		/// </summary>
		/// <param name="text"></param>
		/// <param name="level"></param>
		/// <param name="requiredParents"></param>
		/// <returns></returns>
		public PlaceParserList Lookup(String text, PlaceLevel level, PlaceParserList requiredParents)
		{
			// While the lock is held, results is replaced with a new list, so a list returned to
			// an earlier caller is not cleared by this call.
			if (synchronized)
			{
				Monitor.Enter(this);
				results = new PlaceParserList();
			}

			PlaceParserList list;

			try
			{
				// this is hacky, maybe should find a better way?
				if ((level & PlaceLevel.City) != 0)
				{
					// A city search also accepts county-level matches.
					level |= PlaceLevel.CountyRegion;
				}

				this.level = level;
				results.Clear();

				text = DeleteAfterCharacters(text);
				// Level words are removed before normalizing, because RemoveLevelWords compares
				// suffixes such as " city" and " county" on the raw text.
				text = GlobalStringComparer.Instance.Normalize(RemoveLevelWords(text));

				PlaceNode node = lookup.FindPlaces(text);

				// Nothing matched at the requested level: the empty shared results list is
				// returned.
				if (node == null || (node.Levels & level) == 0)
				{
					return results;
				}

				Boolean hasParents = requiredParents != null && requiredParents.Results.Count > 0;

				foreach (Place place in node.Places)
				{
					if ((place.Level & level) == 0) continue;

					// HasParent will return if the two are equal, so only checking it
					if (!hasParents || requiredParents.HasParent(place))
					{
						results.Add(new PlaceResult(place, null, null));
					}
				}

				list = results;
			}
			finally
			{
				if (synchronized)
				{
					Monitor.Exit(this);
				}
			}

			return list;
		}

		/// <summary>
		/// Deserializes a place term string from a string representation.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public PlaceParserList ParseFreeText(String text)
		{
			return ParseFreeText(text, 5);
		}

		/// <summary>
		/// Deserializes a place term string from a string representation.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="maxLevelIndex"></param>
		/// <returns></returns>
		public PlaceParserList ParseFreeText(String text, Byte maxLevelIndex)
		{
			if (synchronized)
			{
				Monitor.Enter(this);
				results = new PlaceParserList();
			}

			PlaceParserList list;

			try
			{
				// mergeAll stays true until some term has a place under globalPlace. After that,
				// only places inside globalPlace, or at or above its level, are added.
				Boolean mergeAll = true;
				this.maxLevelIndex = maxLevelIndex;
				results.Clear();
				level = PlaceLevel.All;
				Process(text);

				// check for words that are countries -> only include matches with that country
				// this is somewhat hacky, but should be fast for the vast majority of cases
				if (globalPlace != null)
				{
					for (int i = 0; i < results.Terms.Count; i++)
					{
						if (IsInvalidFreeTextWord(results.Terms[i].Word))
						{
							// Decrementing i after RemoveAt keeps the next term from being
							// skipped.
							results.Terms.RemoveAt(i--);
							continue;
						}

						if (mergeAll)
						{
							// limiting this can remove a *lot* of redundant entries with different INSs from the
							// same parent
							for (int j = 0; j < results.Terms[i].Node.Places.Length; j++)
							{
								Place place = results.Terms[i].Node.Places[j];

								if (place.HasParent(globalPlace))
								{
									mergeAll = false;
									break;
								}
							}
						}
					}
				}

				for (int i = 0; i < results.Terms.Count; i++)
				{
					// When globalPlace is set, invalid words were already removed in the loop
					// above.
					if (globalPlace == null && IsInvalidFreeTextWord(results.Terms[i].Word))
					{
						results.Terms.RemoveAt(i--);
						continue;
					}

					for (int j = 0; j < results.Terms[i].Node.Places.Length; j++)
					{
						Place place = results.Terms[i].Node.Places[j];

						// Some names might be abbreviations (for example, "US")
						// a lot of those are countries so we don't want to
						// restrict by country parenting and will include them, but
						// we don't want to include a county with that name
						// if it's not part of the country specified
						if (place.LevelIndex <= maxLevelIndex || maxLevelIndex == 5 && place.Level == PlaceLevel.County && place.HasParent(PlaceAuthority.UnitedKingdomPlaceId))
						{
							// just merge if we couldn't restrict to anywhere yet
							// otherwise limit to children of the global place
							if (mergeAll || place.LevelIndex <= globalPlace.LevelIndex || place.HasParent(globalPlace))
							{
								results.Add(new PlaceResult(place, results.Terms[i].Word, null));
							}
						}
					}
				}

				list = results;
			}
			finally
			{
				// The level limit is restored even on an exception, so later ProcessTerm calls are
				// not restricted by it.
				this.maxLevelIndex = Byte.MaxValue;
				if (synchronized)
				{
					Monitor.Exit(this);
				}
			}

			return list;
		}

		/// <summary>
		/// Deserializes a place term string from a string representation.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public PlaceParserList ParseLeftToRight(String text)
		{
			Place place;
			return ParseLeftToRight(text, Byte.MaxValue, out place);
		}

		/// <summary>
		/// Deserializes a place term string from a string representation.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="levelIndex"></param>
		/// <param name="mostUniquePlace"></param>
		/// <returns></returns>
		public PlaceParserList ParseLeftToRight(String text, Byte levelIndex, out Place mostUniquePlace)
		{
			return ParseRightToLeftOrLeftToRight(text, levelIndex, out mostUniquePlace, false);
		}

		/// <summary>
		/// Deserializes a place term string from a string representation.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="level"></param>
		/// <returns></returns>
		public PlaceParserList ParseList(String text, PlaceLevel level)
		{
			return ParseList(text, level, null);
		}

		/// <summary>
		/// Deserializes a place term string from a string representation.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="level"></param>
		/// <param name="requiredParents"></param>
		/// <returns></returns>
		public PlaceParserList ParseList(String text, PlaceLevel level, PlaceParserList requiredParents)
		{
			if (synchronized)
			{
				Monitor.Enter(this);
				results = new PlaceParserList();
			}

			PlaceParserList list;

			try
			{
				this.level = level;
				results.Clear();
				Process(text);

				// check the required parents
				Boolean hasParents = requiredParents != null && requiredParents.Results.Count > 0;

				for (int i = 0; i < results.Terms.Count; i++)
				{
					PlaceNode node = results.Terms[i].Node;
					Word word = results.Terms[i].Word;

					for (int j = 0; j < node.Places.Length; j++)
					{
						Place place = node.Places[j];

						if ((place.Level & level) == 0 || (hasParents && !requiredParents.HasParent(place))) continue;

						// if we already found it in this list, don't add
						if (!results.Contains(place))
						{
							results.Add(new PlaceResult(place, word, null));
						}
					}
				}

				list = results;
			}
			finally
			{
				if (synchronized)
				{
					Monitor.Exit(this);
				}
			}

			return list;
		}

		/// <summary>
		/// Deserializes a place term string from a string representation.
		/// </summary>
		/// <param name="text"></param>
		/// <returns></returns>
		public PlaceParserList ParseRightToLeft(String text)
		{
			Place place;
			return ParseRightToLeft(text, Byte.MaxValue, out place);
		}

		/// <summary>
		/// Deserializes a place term string from a string representation.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="levelIndex"></param>
		/// <returns></returns>
		public PlaceParserList ParseRightToLeft(String text, Byte levelIndex)
		{
			Place place;
			return ParseRightToLeft(text, levelIndex, out place);
		}

		/// <summary>
		/// Deserializes a place term string from a string representation.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="levelIndex"></param>
		/// <param name="mostUniquePlace"></param>
		/// <returns></returns>
		public PlaceParserList ParseRightToLeft(String text, Byte levelIndex, out Place mostUniquePlace)
		{
			return ParseRightToLeftOrLeftToRight(text, levelIndex, out mostUniquePlace, true);
		}

		/// <summary>
		/// Deserializes a place term string from a string representation.
		/// </summary>
		/// <param name="text"></param>
		/// <param name="levelIndex"></param>
		/// <param name="mostUniquePlace"></param>
		/// <param name="doRightToLeft"></param>
		/// <returns></returns>
		public PlaceParserList ParseRightToLeftOrLeftToRight(String text, Byte levelIndex, out Place mostUniquePlace, Boolean doRightToLeft)
		{
			if (synchronized)
			{
				Monitor.Enter(this);
				results = new PlaceParserList();
			}

			PlaceParserList list;

			try
			{
				level = PlaceLevel.All;

				PlaceNode mostUniqueNode = null;
				PlaceResult mostUniqueResult = null;
				Byte mostUniqueIndex = 0;
				Byte othersLevel = 0;
				this.maxLevelIndex = Byte.MaxValue;
				mostUniquePlace = null;
				results.Clear();
				Process(text);

				int inc = -1;
				int i = results.Terms.Count - 1;

				if (!doRightToLeft)
				{
					inc = 1;
					i = 0;
				}

				int termIndex = i;

				// Walks terms from the last to the first (right-to-left) or from the first to the
				// last; termIndex is read after the loop to find where matching stopped.
				for (; inc == -1 && termIndex >= 0 || inc == 1 && termIndex < results.Terms.Count; termIndex += inc)
				{
					Place place;
					PlaceNode node = results.Terms[termIndex].Node;

					if (node == null)
					{
						// A term with no node ends the hierarchy walk.
						break;
					}

					Word word = results.Terms[termIndex].Word;
					Place preferredPlace = null;

					// strong-preference to cities
					if (preferCities && ((inc < 0 && termIndex == 0) || (inc > 0 && termIndex == results.Terms.Count - 1)))
					{
						for (int j = 0; j < node.Places.Length; j++)
						{
							place = node.Places[j];

							// favor anything that is tier 1 or tier 2 and is a city... we favor
							// a lower tier that is a city because it is likely that the person
							// meant the county the city resides in, and just added a city that
							// might not even be in that county as a reference
							if (preferredPlace != null && (preferredPlace.PopulationTier == 0 || place.PopulationTier == 0 || !place.HasPopulationTier(1, (Byte) (preferredPlace.PopulationTier - 1)))) continue;

							if ((place.HasPopulationTier(1, 3) && node.LowestLevelIndex >= 5 && (mostUniquePlace == null || place.HasParent(mostUniquePlace))) ||
								(place.HasPopulationTier(4, 6) && (place.HasParent(mostUniquePlace) || node.ContainsParent(place))) ||
								((mostUniquePlace == null || mostUniquePlace.LevelIndex > 5 || node.LowestLevelIndex > 5) && (place.LevelIndex >= 8 && place.HasParent(mostUniquePlace) && node.ContainsParent(place, (Byte) 7))))
							{
								preferredPlace = place;
							}
						}
					}

					if (mostUniqueNode != null)
					{
						// if *everything* here is at the same level index, then skip it, because,
						// chances are, they were just alternate place entries for the same
						// place... don't do this for the first element, though, because then you
						// could just get a bunch of US states, for example
						if (node.HighestLevelIndex <= mostUniqueIndex)
						{
							continue;
						}

						othersLevel = 0;

						for (int j = 0; j < node.Places.Length; j++)
						{
							place = node.Places[j];

							// city != state != co/county (generically level index 2)
							if (place.LevelIndex <= mostUniqueIndex) continue;

							// check to see if other places are in the correct
							// parent chain of the keeper...if so, don't add it...
							// order is by Place ID, so the lower Place ID that
							// is found first should be what we keep first
							if (preferredPlace != null && (place.LevelIndex < preferredPlace.LevelIndex || (place.LevelIndex == preferredPlace.LevelIndex && place.Parent != null && place.Parent.Parent != null && preferredPlace.Parent != null && preferredPlace.Parent.Parent != null && place.Parent.Parent.PlaceId != preferredPlace.Parent.Parent.PlaceId))) continue;

							// stop as soon as we would exceed a lower level index...this properly catches duplicate entries...
							// also add one extra entry for a potential disagreement in data, but significantly different data
							// (for example, one place might be in Illinois, and the other in the USA...)

							// this same code can also cause us to miss entries with differing data
							if (othersLevel != 0 && place.LevelIndex > othersLevel)
							{
								// the exception to this is our last term, in which we probably meant to 
								// possibly single match...restrict that only to the first matching parent country...
								if (termIndex != 0 || !matchAllLevelsOnLastTerm)
								{
									break;
								}
								if (place.HasParent(mostUniquePlace))
								{
									mostUniquePlace = place;
									results.Add(mostUniqueResult = new PlaceResult(place, word, mostUniqueResult));
								}
								continue;
							}

							// place has to be preferred place or not have one
							if (preferredPlace != null && place != preferredPlace)
							{
								continue;
							}

							if (mostUniqueNode.ContainsParent(place, mostUniqueIndex))
							{
								if ((mostUniqueResult = results.GetParent(place, mostUniqueIndex)) != null)
								{
									othersLevel = place.LevelIndex;

									mostUniquePlace = place;
									PlaceResult result = new PlaceResult(place, word, mostUniqueResult);
									// The hierarchy depth count moves to the newest result in the
									// chain, so only the deepest link carries it.
									if (mostUniqueResult.LevelsInHierarchy != 0)
									{
										result.LevelsInHierarchy += mostUniqueResult.LevelsInHierarchy;
										mostUniqueResult.LevelsInHierarchy = 0;
									}
									result.LowestLevelInHierarchy = mostUniqueResult.LowestLevelInHierarchy;
									results.Add(result);
								}
							}
						}

						// No place in this node fit under the previous match, so the walk stops.
						if (othersLevel == 0)
						{
							break;
						}

						mostUniqueIndex = othersLevel;
					}
					else
					{
						// The first matched node must reach at or above levelIndex, otherwise
						// nothing is matched.
						if (node.LowestLevelIndex > levelIndex)
						{
							break;
						}

						Boolean noGlobalMatch = true;

						// for free-text hints
						if (globalPlace != null && node.Places.Length > 1)
						{
							for (int j = 0; j < node.Places.Length; j++)
							{
								place = node.Places[j];
								// Places appear to be ordered by level index, so the scan stops at
								// the first place deeper than 5.
								if (place.LevelIndex > 5) break;

								if (place.Equals(globalPlace) || place.HasParent(globalPlace))
								{
									mostUniqueIndex = place.LevelIndex;
									noGlobalMatch = false;
									mostUniquePlace = place;
									results.Add(new PlaceResult(place, word, null));

									break;
								}
							}
						}

						if (noGlobalMatch)
						{
							// for countries, need to check for everything at the country level...
							// and the match could be under the state level...
							for (int j = 0; j < node.Places.Length; j++)
							{
								place = node.Places[j];

								if (preferredPlace != null && (place.LevelIndex < preferredPlace.LevelIndex || (place.LevelIndex == preferredPlace.LevelIndex && place.Parent != null && place.Parent.Parent != null && preferredPlace.Parent != null && preferredPlace.Parent.Parent != null && place.Parent.Parent.PlaceId != preferredPlace.Parent.Parent.PlaceId))) continue;

								if (place.LevelIndex == node.LowestLevelIndex || place == preferredPlace)
								{
									mostUniquePlace = place;
									results.Add(new PlaceResult(place, word, null));
								}
								else if (place.LevelIndex > node.HighestLevelIndex)
								{
									break;
								}
							}
							mostUniqueIndex = node.LowestLevelIndex;
						}
					}

					mostUniqueNode = node;
				}

				String[] parsedWords = null;

				// do a pass over the string and split up any words that have commas in it for more matching
				if (text.IndexOf(',') >= 0)
				{
					if (results.Terms.Count == 0)
					{
						parsedWords = text.Split(new Char[] {','});
					}
					else
					{
						int length = 0;

						// The text before the last matched term is split on commas again, so
						// unmatched leading pieces can be guessed at. In left-to-right mode the
						// cut point is the last term's offset.
						if (termIndex < 0 && inc == -1)
						{
							length = results.Terms[0].Word.Offset;
						}
						else if (termIndex >= results.Terms.Count && inc == 1)
						{
							length = results.Terms[results.Terms.Count - 1].Word.Offset;
						}
						else
						{
							length = results.Terms[termIndex].Word.Offset + results.Terms[termIndex].Word.Length;
						}

						if (length > 1)
						{
							String extraString = text.Substring(0, length).Trim();

							if (extraString.Length > 0 && extraString[extraString.Length - 1] == ',')
							{
								extraString = extraString.Substring(0, extraString.Length - 1);
							}

							parsedWords = extraString.Split(new Char[] {','});
						}
					}

					if (parsedWords != null)
					{
						AddTerms(parsedWords, results);

						// Guesses are made starting from the level of the most specific match, or
						// from level 1 when nothing matched.
						results.AddGuesses(mostUniquePlace == null ? (Byte) 1 : mostUniquePlace.LevelIndex);
					}
				}

				// Likely free text with no matched place at level index 5 or above, and no result
				// with population tier 1 to 5, is parsed again as free text.
				if (IsProbablyFreeText(text))
				{
					Boolean clear = true;

					foreach (PlaceResult result in results.Results)
					{
						if (result.Word != null)
						{
							if (result.Place.LevelIndex <= 5 || result.Place.HasPopulationTier(1, 5))
							{
								clear = false;
								break;
							}
						}
					}

					if (clear)
					{
						results.Clear();
						// This runs while the lock is still held; Monitor is reentrant, so the
						// nested call does not deadlock.
						return ParseFreeText(text);
					}
				}

				list = results;
			}
			finally
			{
				if (synchronized)
				{
					Monitor.Exit(this);
				}
			}

			return list;
		}

		private Boolean ProcessTerm(Word term)
		{
			// Comma-joined words are skipped here; AddTerms handles them after splitting.
			if (term.OriginalText.IndexOf(',') < 0 && ValidTerm(term))
			{
				PlaceNode node = lookup.FindPlaces(term.Text);

				if (node != null && node.ContainsLevel(level))
				{
					// A node passes when either end of its level range is within the limit, or
					// under limit 5 when its lowest level is 7 and one of its places lies under
					// the United Kingdom.
					if (node.LowestLevelIndex <= maxLevelIndex || node.HighestLevelIndex <= maxLevelIndex || (maxLevelIndex == 5 && node.LowestLevelIndex == 7 && node.Places.FirstOrDefault(p => p.HasParent(PlaceAuthority.UnitedKingdomPlaceId)) != null))
					{
						results.Add(node, term);
						return true;
					}
				}
			}

			return false;
		}

		/// <summary>
		/// Removes level words commonly abbreviated or spelled out from the end of the string
		/// if other place parts are unmatched + the " city" abbreviation is recognized, which
		/// avoids problems where we get Ohio co? vs Ohio City
		/// </summary>
		internal String RemoveLevelWords(String text)
		{
			int index = -1;

			// check for " City"
			if (text.EndsWith(" city", StringComparison.OrdinalIgnoreCase))
			{
				text = text.Substring(0, text.Length - 5);
				return text;
			}
			if (text.EndsWith(" county", StringComparison.OrdinalIgnoreCase))
			{
				text = text.Substring(0, text.Length - 7);
				return text;
			}
			if (text.EndsWith(" co", StringComparison.OrdinalIgnoreCase))
			{
				text = text.Substring(0, text.Length - 3);
				return text;
			}
			if (text.EndsWith(" township", StringComparison.OrdinalIgnoreCase))
			{
				text = text.Substring(0, text.Length - 9);
				return text;
			}
			index = text.IndexOf(" Assembly District", StringComparison.OrdinalIgnoreCase);
			if (index >= 0)
			{
				text = text.Substring(0, index);
			}
			return text;
		}

		/// <summary>
		/// Resets the results list, which will free any resources it may be holding.
		/// </summary>
		public void Reset()
		{
			results = new PlaceParserList();
		}

		private Boolean ValidTerm(Word term)
		{
			// Single characters and words longer than three characters always pass; only 2–3
			// character words are checked below.
			if (term.Text.Length == 1)
			{
				return true;
			}

			if (term.Text.Length > 3)
			{
				return true;
			}

			// short common words only count as abbreviations when they stand
			// by themselves after a comma
			if (term.Offset > 1 && ((term.Offset + term.Length == term.FullOriginalText.Length) || term.FullOriginalText[term.Offset + term.Length] == ',') &&
			    (term.FullOriginalText[term.Offset - 1] == ',' || (term.FullOriginalText[term.Offset - 1] == ' ' && term.FullOriginalText[term.Offset - 2] == ',')))
			{
				return true;
			}

			return !abbreviations.Contains(term.Text);
		}
	}
}
