using System;
using System.Collections.Generic;
using System.Globalization;

namespace Augmentation.Shared.Utility
{
	/// <summary>
	/// Splits text into words and hands runs of them, longest first, to ProcessTermMethod.
	/// </summary>
	public class TextParser
	{
		private bool advancePastTerm = true;
		private int maxTermWords;
		private ProcessTermDelegate processTermMethod;

		/// <summary>
		/// The text being processed.
		/// </summary>
		protected string text;

		/// <param name="maxTermWords">The most words one term may hold.</param>
		public TextParser(int maxTermWords)
		{
			this.maxTermWords = maxTermWords;
		}

		/// <summary>
		/// Gets/sets whether the walk goes on after a matched run (true) or at the next word (false).
		/// </summary>
		public bool AdvancePastTerm
		{
			get { return advancePastTerm; }
			set { advancePastTerm = value; }
		}

		/// <summary>
		/// Gets/sets the method called for each run of words; it returns true when the run matched.
		/// </summary>
		public ProcessTermDelegate ProcessTermMethod
		{
			get { return processTermMethod; }
			set { processTermMethod = value; }
		}

		/// <summary>
		/// Returns the folded words of the text.
		/// </summary>
		public static List<string> GetWords(string text)
		{
			string normalized = GlobalStringComparer.Instance.Normalize(text);
			return normalized.Length == 0 ? new List<string>() : new List<string>(normalized.Split(' '));
		}

		/// <summary>
		/// Combining marks and format characters are dropped from words.
		/// </summary>
		public static bool IsNoise(char c)
		{
			switch (char.GetUnicodeCategory(c))
			{
				case UnicodeCategory.NonSpacingMark:
				case UnicodeCategory.SpacingCombiningMark:
				case UnicodeCategory.EnclosingMark:
				case UnicodeCategory.Format:
					return true;
			}

			return false;
		}

		/// <summary>
		/// White space, separators and punctuation split words.
		/// </summary>
		public static bool IsWordBreak(char c)
		{
			return char.IsWhiteSpace(c) || char.IsSeparator(c) || char.IsPunctuation(c);
		}

		/// <summary>
		/// Processes the text with terms folded as GlobalStringComparer.Normalize folds them.
		/// </summary>
		public void Process(string text)
		{
			Process(text, false);
		}

		/// <summary>
		/// Processes the text, folding each term to upper case when upperCase is true.
		/// </summary>
		public void Process(string text, bool upperCase)
		{
			this.text = text;
			List<int> starts = new List<int>();
			List<int> ends = new List<int>();

			for (int i = 0; i < text.Length; i++)
			{
				if (IsWordBreak(text[i]))
				{
					continue;
				}

				int start = i;
				while (i < text.Length && !IsWordBreak(text[i]))
				{
					i++;
				}

				if (GlobalStringComparer.Fold(text.Substring(start, i - start), false).Length > 0)
				{
					starts.Add(start);
					ends.Add(i);
				}
			}

			for (int first = 0; first < starts.Count;)
			{
				int matched = 0;

				for (int count = Math.Min(maxTermWords, starts.Count - first); count > 0 && matched == 0; count--)
				{
					int offset = starts[first];
					int length = ends[first + count - 1] - offset;
					Word word = new Word(GlobalStringComparer.Fold(text.Substring(offset, length), upperCase), text, offset, length);

					if (processTermMethod(word))
					{
						matched = count;
					}
				}

				first += matched > 0 && advancePastTerm ? matched : 1;
			}
		}
	}
}
