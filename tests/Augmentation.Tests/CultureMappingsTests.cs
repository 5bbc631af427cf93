/*
 * Checks CultureMappings both ways: each of the nine listed cultures maps to its id and back.
 * Specific cultures resolve through their parent language, and unknown ids or cultures throw
 * ArgumentException.
 */
using System;
using System.Globalization;
using Augmentation.Authorities;
using Xunit;

namespace Augmentation.Tests
{
	/// <summary>
	/// Map culture ids to cultures and back.
	/// </summary>
	public class CultureMappingsTests
	{
		[Fact]
		public void EveryListedCultureMapsToItsIdAndBack()
		{
			var cultures = CultureMappings.GetCultures();
			Assert.Equal(9, cultures.Count);
			foreach (var pair in cultures)
			{
				Assert.Equal(pair.Key, CultureMappings.GetCultureById(pair.Value));
				Assert.Equal(pair.Value, CultureMappings.GetCultureIdByName(pair.Key));
			}
		}

		[Fact]
		public void SpecificCultureIsFoundThroughItsParent()
		{
			Assert.Equal(CultureMappings.CultureIdGerman, CultureMappings.GetCultureIdByName(new CultureInfo("de-AT")));
			// "EN-us" differs only in case from en-US, yet still resolves to English through its
			// parent.
			Assert.Equal(CultureMappings.CultureIdEnglish, CultureMappings.GetCultureIdByName(new CultureInfo("EN-us")));
		}

		[Fact]
		public void UnknownIdsAndCulturesAreErrors()
		{
			Assert.Throws<ArgumentException>(() => CultureMappings.GetCultureById(9));
			Assert.Throws<ArgumentException>(() => CultureMappings.GetCultureIdByName(new CultureInfo("ja-JP")));
			// The invariant culture has no listed language, so it fails just as ja-JP does.
			Assert.Throws<ArgumentException>(() => CultureMappings.GetCultureIdByName(CultureInfo.InvariantCulture));
		}
	}
}
