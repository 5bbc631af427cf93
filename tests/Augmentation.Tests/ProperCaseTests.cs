/*
 * Checks ProperCase turning text into name case, using the embedded word list by default or a list
 * file given to the constructor.
 */
using System.IO;
using Augmentation.Authorities;
using Xunit;

namespace Augmentation.Tests
{
	/// <summary>
	/// Proper-case text with ProperCase, from the embedded word list or a list file.
	/// </summary>
	public class ProperCaseTests
	{
		private readonly ProperCase casing = new ProperCase();

		[Fact]
		public void CasesANameWithTheEmbeddedList()
		{
			// Listed words keep their listed form: McDonald with its prefix, "of" and "the" in
			// lower case, and USA in capitals.
			Assert.Equal("Mary McDonald of the USA", casing.ProperCaseText("MARY MCDONALD OF THE usa", CasingType.Name));
		}

		/// <summary>
		/// The Mac, Mc, O' and D' prefixes raise the next letter, but Macon stays plain. Ordinal
		/// suffixes are lowered and single letters capitalised, spacing and punctuation are kept,
		/// and null gives an empty string.
		/// </summary>
		[Theory]
		[InlineData("vincent van gogh", "Vincent van Gogh")]
		[InlineData("MARTIN VAN BUREN", "Martin van Buren")]
		[InlineData("john dewitt", "John DeWitt")]
		[InlineData("MACON", "Macon")]
		[InlineData("angus macleod", "Angus MacLeod")]
		[InlineData("mary o'neil", "Mary O'Neil")]
		[InlineData("D'ANGELO", "D'Angelo")]
		[InlineData("mack o'hara", "Mack O'Hara")]
		[InlineData("john 3RD 1850s", "John 3rd 1850s")]
		[InlineData("j q adams", "J Q Adams")]
		[InlineData("smith,  john (jr.)", "Smith,  John (Jr.)")]
		[InlineData("-x-", "-X-")]
		[InlineData("", "")]
		[InlineData(null, "")]
		public void ListedWordsPrefixesDigitsAndOneLetterWords(string text, string expected)
		{
			Assert.Equal(expected, casing.ProperCaseText(text, CasingType.Name));
		}

		[Fact]
		public void VariedCaseIsKeptOnlyWhenAsked()
		{
			Assert.Equal("Devries of Iowa", casing.ProperCaseText("DeVries Of IOWA", CasingType.Name));
			// With this set, a word already in mixed case is left as written, while all-capital or
			// all-lower words are still cased.
			casing.DoNotChangeVariedCaseStrings = true;
			Assert.Equal("DeVries of Iowa", casing.ProperCaseText("DeVries Of IOWA", CasingType.Name));
		}

		[Fact]
		public void ReadsAListFile()
		{
			string file = Path.GetTempFileName();
			try
			{
				// Lines starting with // or ; and blank lines are skipped; each entry is a word, a
				// tab and a flag.
				File.WriteAllText(file, "// comment\n; comment\n\nMcKINLEY\tfalse\niPhone\tTRUE\n");
				using (ProperCase fromFile = new ProperCase(file))
				{
					// The file list replaces the embedded one. Its entries come out as written,
					// and "usa", absent from it, becomes Usa.
					Assert.Equal("William McKINLEY iPhone Usa", fromFile.ProperCaseText("william mckinley IPHONE usa", CasingType.Name));
				}
				File.WriteAllText(file, "word\n");
				// An entry line without a tab makes the constructor throw
				// IndexOutOfRangeException.
				Assert.Throws<System.IndexOutOfRangeException>(() => new ProperCase(file));
			}
			finally
			{
				File.Delete(file);
			}
		}
	}
}
