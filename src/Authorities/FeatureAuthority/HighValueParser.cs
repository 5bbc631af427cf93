/*
 * Finds the terms in a text that the lookup classifies as one of the requested types. TextParser
 * walks the text and calls ProcessTerm for each candidate Word.
 */
using System;
using System.Collections.Generic;
using Augmentation.Authorities.PlaceAuthority;
using Augmentation.Shared.Utility;

namespace Augmentation.Authorities.FeatureAuthority
{
	public class HighValueParser : TextParser
	{
		public HighValueParser() : base(10)
		{
			items = new List<KeyValuePair<Word, HighValueItem>>();
			dictionary = HighValueMemoryDictionary.Instance;
		}

		public HighValueParser(IHighValueLookup dictionary) : base(10)
		{
			items = new List<KeyValuePair<Word, HighValueItem>>();
			this.dictionary = dictionary;
			AdvancePastTerm = false;
		}

		/// <summary>
		/// Clears and returns the same list instance on every call, so callers must copy the
		/// results before the next Parse.
		/// </summary>
		public List<KeyValuePair<Word, HighValueItem>> Parse(string text, params HighValueType[] types)
		{
			items.Clear();
			ProcessTermMethod = ProcessTerm;
			this.types = types;
			Process(text, true);
			return items;
		}

		private bool ProcessTerm(Word word)
		{
			bool result = false;
			HighValueData highValueData = dictionary.FindHighValueData(word.Text);
			if (highValueData != null)
			{
				// Adds at most one pair per requested type, following the order of types, and
				// returns true if any pair was added.
				for (int i = 0; i < types.Length; i++)
				{
					HighValueType type = types[i];
					foreach (HighValueItem highValueItem in highValueData.Items)
					{
						if (highValueItem.Type == type)
						{
							items.Add(new KeyValuePair<Word, HighValueItem>(word, highValueItem));
							result = true;
							break;
						}
					}
				}
			}
			return result;
		}

		private IHighValueLookup dictionary;

		private List<KeyValuePair<Word, HighValueItem>> items;

		private HighValueType[] types;
	}
}
