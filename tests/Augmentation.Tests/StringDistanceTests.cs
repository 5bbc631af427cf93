/*
 * Checks the edit-distance and Sift2 measures, including case folding, an optional end penalty,
 * and null or empty input.
 */
using Augmentation.Authorities.Phonetics;
using Xunit;

namespace Augmentation.Tests
{
	/// <summary>
	/// Measure string distance with EditDistance and StringSift2.
	/// </summary>
	public class StringDistanceTests
	{
		/// <summary>
		/// Smith against SMYTH differs in four letters by case but one when case is ignored. With
		/// the end penalty, cat to bad makes two end substitutions that count two each, giving 4.
		/// Null is treated as empty.
		/// </summary>
		[Theory]
		[InlineData("kitten", "sitting", false, false, 3)]
		[InlineData("Smith", "SMYTH", false, false, 4)]
		[InlineData("Smith", "SMYTH", true, false, 1)]
		[InlineData("cat", "bad", false, true, 4)]
		[InlineData("Cat", "cab", true, true, 2)]
		[InlineData("abc", "abc", false, true, 0)]
		[InlineData(null, "abc", false, true, 3)]
		[InlineData("abcd", "", false, false, 4)]
		[InlineData("", null, false, false, 0)]
		public void EditDistanceCountsEditsWithOptionalCaseAndEndPenalties(string source, string target, bool ignoreCase, bool firstLast, int expected)
		{
			Assert.Equal(expected, EditDistance.Get(source, target, ignoreCase, firstLast));
			if (ignoreCase)
			{
				Assert.Equal(expected, EditDistance.GetIgnoreCase(source, target, firstLast));
			}
			else
			{
				Assert.Equal(expected, EditDistance.Get(source, target, firstLast));
			}
		}

		[Fact]
		public void ShortOverloadsAreCaseSensitiveWithoutPenalty()
		{
			Assert.Equal(4, EditDistance.Get("Smith", "SMYTH"));
			Assert.Equal(1, EditDistance.GetIgnoreCase("Smith", "SMYTH"));
		}

		/// <summary>
		/// Similarity is 1 minus the distance over the longer length. So abc/abd gives 1 − 1/3 ≈
		/// 0.6667, abcdef/xyz gives 1 − 4.5/6 = 0.25, and two empty strings give 1.
		/// </summary>
		[Theory]
		[InlineData("abc", "abc", 0f, 1f)]
		[InlineData("abc", "abd", 1f, 0.6666667f)]
		[InlineData("abcd", "acd", 1f, 0.75f)]
		[InlineData("acd", "abcd", 1f, 0.75f)]
		[InlineData("abcdef", "xyz", 4.5f, 0.25f)]
		[InlineData("", "abcd", 4f, 0f)]
		[InlineData("", "", 0f, 1f)]
		public void Sift2DistanceAndSimilarity(string s1, string s2, float distance, float similarity)
		{
			StringSift2 sift = new StringSift2();
			Assert.Equal(distance, sift.Distance(s1, s2));
			Assert.Equal(similarity, sift.Similarity(s1, s2), 5);
		}

		[Fact]
		public void Sift2LooksAheadOnlyAsFarAsItsOffset()
		{
			// The default offset finds the shifted block, for a distance of 1.5. With offset 1 the
			// look-ahead is too short, and the distance is 5.
			Assert.Equal(1.5f, new StringSift2().Distance("abcdx", "xabcd"));
			Assert.Equal(5f, new StringSift2(1).Distance("abcdx", "xabcd"));
		}
	}
}
