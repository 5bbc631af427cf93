/*
 * Checks how GlobalStringComparer folds and compares text, and how TextParser splits words and
 * classes characters as noise or word breaks.
 */
using Augmentation.Shared.Utility;
using Xunit;

namespace Augmentation.Tests
{
	/// <summary>
	/// Fold and compare text with GlobalStringComparer and TextParser, which walk the text
	/// through ParseState.
	/// </summary>
	public class TextFoldingTests
	{
		private readonly GlobalStringComparer comparer = GlobalStringComparer.Instance;

		/// <summary>
		/// Accents drop, and ligatures and letters such as ß, Ø and Þ expand. Runs of breaks
		/// collapse to one space and the ends are trimmed. Soft hyphens vanish, an en quad becomes
		/// a space, and a null character is kept.
		/// </summary>
		[Theory]
		[InlineData("Café", "Cafe")]
		[InlineData("Æsir Straße", "AEsir Strasse")]
		[InlineData("Ørsted Þór", "Orsted Thor")]
		[InlineData("a,,  b", "a b")]
		[InlineData("  (a) - b.  ", "a b")]
		[InlineData("½ mile", "1 2 mile")]
		[InlineData("ﬁeld", "field")]
		[InlineData("x\u00ADy\u2000z", "xy z")]
		[InlineData("a\0b", "a\0b")]
		[InlineData("", "")]
		public void NormalizeFoldsAccentsLigaturesAndWordBreaks(string text, string expected)
		{
			Assert.Equal(expected, comparer.Normalize(text));
		}

		[Fact]
		public void NormalizeReturnsFoldedTextAsIs()
		{
			string folded = "A1B2C3 4";
			// Text that is already folded comes back as the same instance, not a copy.
			Assert.Same(folded, comparer.Normalize(folded));
			Assert.Same(folded, comparer.Normalize(comparer.Normalize(folded)));
		}

		/// <summary>
		/// Equal strings must also hash equal. A break between letters still counts, so "a b"
		/// differs from "ab", and null equals only null.
		/// </summary>
		[Theory]
		[InlineData("CAFÉ", "cafe", true)]
		[InlineData("St. Louis", "st louis", true)]
		[InlineData("Mc-Donald", " mc donald ", true)]
		[InlineData("STRASSE", "straße", true)]
		[InlineData("ab", "a", false)]
		[InlineData("a", "ab", false)]
		[InlineData("a\0b", "a", false)]
		[InlineData("a b", "ab", false)]
		[InlineData(null, null, true)]
		[InlineData(null, "", false)]
		public void EqualityAndHashIgnoreCaseAccentsAndBreaks(string x, string y, bool equal)
		{
			Assert.Equal(equal, comparer.Equals(x, y));
			if (equal && x != null)
			{
				Assert.Equal(comparer.GetHashCode(x), comparer.GetHashCode(y));
			}
		}

		[Fact]
		public void GetWordsGivesTheFoldedWords()
		{
			// Words come back folded, with hyphens, commas and brackets acting as separators; a
			// string of only breaks gives no words.
			Assert.Equal(new[] { "Saint", "Etienne", "France" }, TextParser.GetWords("  Saint-Étienne, (France)  "));
			Assert.Empty(TextParser.GetWords(" ,; "));
		}

		[Fact]
		public void NoiseIsCombiningMarksAndFormatCharacters()
		{
			// Combining marks and format characters are noise, while the fraction slash is neither
			// noise nor a word break.
			Assert.All("\u0301\u0327\u20DD\u00AD\u200D", c => Assert.True(TextParser.IsNoise(c)));
			Assert.All("aZ09 ,(\u2044'", c => Assert.False(TextParser.IsNoise(c)));
		}

		[Fact]
		public void WordBreaksAreSpacesSeparatorsAndPunctuation()
		{
			Assert.All(" \t\n,.;:-–()[]/'\"!?\u2000\u00A0", c => Assert.True(TextParser.IsWordBreak(c)));
			Assert.All("aZé09\u2044\u0301", c => Assert.False(TextParser.IsWordBreak(c)));
		}
	}
}
