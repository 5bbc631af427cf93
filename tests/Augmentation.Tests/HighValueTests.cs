/*
 * Tests HighValueParser over the embedded term dictionary and over a caller's IHighValueLookup. It
 * also covers how HighValueData merges, round-trips through binary and caps its size, and how
 * HighValueItem keeps keys and flags. Found flattens results into "original=Type:NameKey" strings,
 * so one assertion checks order, the text as written and the entry matched.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using Augmentation.Authorities.FeatureAuthority;
using Augmentation.Shared.Utility;
using Xunit;

namespace Augmentation.Tests
{
	/// <summary>
	/// Find high-value terms with HighValueParser, over the embedded dictionary or a lookup
	/// that the caller hands in.
	/// </summary>
	public class HighValueTests
	{
		/// <summary>
		/// A caller's lookup: terms keyed under GlobalStringComparer.
		/// </summary>
		private sealed class Lookup : Dictionary<string, HighValueData>, IHighValueLookup
		{
			/// <summary>
			/// Keys compare under GlobalStringComparer, so a run of words from the text finds a key
			/// that differs only in case or in what that comparer folds away.
			/// </summary>
			public Lookup() : base(GlobalStringComparer.Instance)
			{
			}

			public HighValueData FindHighValueData(string text)
			{
				// A text with no entry leaves data null, and that null is returned.
				TryGetValue(text, out HighValueData data);
				return data;
			}
		}

		private static string[] Found(List<KeyValuePair<Word, HighValueItem>> found)
		{
			return found.Select(kv => kv.Key.OriginalText + "=" + kv.Value.Type + ":" + kv.Value.NameKey).ToArray();
		}

		[Fact]
		public void FindsOccupationAndRelationInEmbeddedData()
		{
			List<KeyValuePair<Word, HighValueItem>> found = new HighValueParser().Parse(
				"Mary, farmer, daughter of John", HighValueType.Occupation, HighValueType.Relation);
			// Mary and John match no term of the two requested types; results follow the text's
			// order, and "daughter" carries the female flag and parent key "child".
			Assert.Equal(new[] { "farmer=Occupation:farmer", "daughter=Relation:daughter" }, Found(found));
			Assert.True(found[1].Value.IsFemale);
			Assert.Equal(new[] { "child" }, found[1].Value.ParentNameKeys);
		}

		[Fact]
		public void FindsTermsOfSeveralTypesTwoWordTermsAndHyphenatedAliases()
		{
			HighValueType[] types = (HighValueType[])Enum.GetValues(typeof(HighValueType));
			// Punctuation breaks words, so "son-in-law" matches the three-word term "son in law"
			// while OriginalText keeps the hyphens, and "Scarlet  Fever" keeps both spaces; the
			// dot after "Pvt" is not part of the match.
			string[] found = Found(new HighValueParser().Parse("JOHN, son-in-law, Farm-Hand; Pvt.; died of Scarlet  Fever aboard the Titanic", types));
			Assert.Equal(new[]
			{
				"son-in-law=Relation:son in law", "Farm-Hand=Occupation:farm laborer", "Pvt=MilitaryRank:private",
				"died=Event:death", "Scarlet  Fever=CauseOfDeath:scarlet fever", "Titanic=Vessel:titanic",
			}, found);
		}

		[Fact]
		public void GivesOnlyTheRequestedTypesInTheirOrder()
		{
			HighValueParser parser = new HighValueParser();
			// "Wed" has an entry of each type, and the results follow the order in which the types
			// are asked for.
			Assert.Equal(new[] { "Wed=Event:marriage", "Wed=MaritalStatus:married" }, Found(parser.Parse("Wed", HighValueType.Event, HighValueType.MaritalStatus)));
			Assert.Equal(new[] { "Wed=MaritalStatus:married", "Wed=Event:marriage" }, Found(parser.Parse("Wed", HighValueType.MaritalStatus, HighValueType.Event)));
			// The second Parse returns the very list object the first one did, so an earlier
			// result is overwritten by the next call; a caller must copy it to keep it.
			List<KeyValuePair<Word, HighValueItem>> shared = parser.Parse("Wed", HighValueType.Occupation);
			Assert.Empty(shared);
			Assert.Same(shared, parser.Parse("farmer", HighValueType.Occupation));
			Assert.True(new HighValueParser().Parse("man", HighValueType.Gender)[0].Value.IsMale);
		}

		[Fact]
		public void CallersLookupLetsATermInsideALongerOneMatchUnlessAdvancingPastTerms()
		{
			Lookup lookup = new Lookup();
			lookup.Add("son in law", new HighValueData(new HighValueItem(HighValueType.Relation, "son in law", "", HighValueFlags.Male)));
			lookup.Add("law", new HighValueData(new HighValueItem(HighValueType.Occupation, "lawyer", "", HighValueFlags.None)));
			HighValueParser parser = new HighValueParser(lookup);
			// Over a caller's lookup the walk moves one word after a match. For "son in law" it
			// matches all three words, then tries "in law" and "in", then "law", which matches as
			// Occupation. With AdvancePastTerm set, it jumps past all three words, and "law" is
			// never tried.
			Assert.False(parser.AdvancePastTerm);
			Assert.Equal(new[] { "son-in-law=Relation:son in law", "law=Occupation:lawyer" },
				Found(parser.Parse("son-in-law", HighValueType.Relation, HighValueType.Occupation)));
			parser.AdvancePastTerm = true;
			Assert.Equal(new[] { "son-in-law=Relation:son in law" }, Found(parser.Parse("son-in-law", HighValueType.Relation, HighValueType.Occupation)));
		}

		[Fact]
		public void TermsHoldAtMostTenWords()
		{
			Lookup lookup = new Lookup();
			// Runs hold at most ten words, so the eleven-word key is never tried, and the first
			// run tried from word one is the ten-word key.
			lookup.Add("1 2 3 4 5 6 7 8 9 10", new HighValueData(new HighValueItem(HighValueType.Other, "ten", "", HighValueFlags.None)));
			lookup.Add("1 2 3 4 5 6 7 8 9 10 11", new HighValueData(new HighValueItem(HighValueType.Other, "eleven", "", HighValueFlags.None)));
			Assert.Equal(new[] { "1-2-3-4-5-6-7-8-9-10=Other:ten" }, Found(new HighValueParser(lookup).Parse("1-2-3-4-5-6-7-8-9-10-11", HighValueType.Other)));
		}

		[Fact]
		public void MergeKeepsTheFirstItemOfEachType()
		{
			// Merge keeps the first item of each type: "marriage" stays, "wedding" is dropped and
			// "married" is added; merging null changes nothing.
			HighValueData data = new HighValueData(new HighValueItem(HighValueType.Event, "marriage", "", HighValueFlags.None));
			data.Merge(new HighValueData(new List<HighValueItem>
			{
				new HighValueItem(HighValueType.Event, "wedding", "", HighValueFlags.None),
				new HighValueItem(HighValueType.MaritalStatus, "married", "", HighValueFlags.None),
			}));
			data.Merge(null);
			Assert.Equal(new[] { "marriage", "married" }, data.Items.Select(i => i.NameKey));
			Assert.Equal("married", data.GetNameKey(HighValueType.MaritalStatus));
			Assert.Null(data.GetNameKey(HighValueType.Race));
			Assert.Null(data.GetItem(HighValueType.Race));
		}

		[Fact]
		public void DataRoundTripsThroughBinarySortedByType()
		{
			// Items are kept sorted by type, with Relation before Occupation, as the
			// position-by-position comparison of original and copy shows; parent keys survive the
			// round trip.
			HighValueData data = new HighValueData(new List<HighValueItem>
			{
				new HighValueItem(HighValueType.Occupation, "farmer", "", HighValueFlags.None),
				new HighValueItem(HighValueType.Relation, "daughter", "child|offspring", HighValueFlags.Female),
			});
			MemoryStream stream = new MemoryStream();
			data.ToBinary(new BinaryWriter(stream));
			stream.Position = 0;
			HighValueData copy = new HighValueData(new BinaryReader(stream));
			Assert.Equal(new[] { data.Items[0].ToString(), data.Items[1].ToString() }, copy.Items.Select(i => i.ToString()));
			Assert.Equal(HighValueType.Relation, copy.Items[0].Type);
			Assert.Equal(new[] { "child", "offspring" }, copy.Items[0].ParentNameKeys);
		}

		[Fact]
		public void DataHoldsAtMost255Items()
		{
			// 255 copies of one item are accepted, while 256 throw InvalidOperationException.
			HighValueItem item = new HighValueItem(HighValueType.Other, "x", "", HighValueFlags.None);
			Assert.Equal(255, new HighValueData(Enumerable.Repeat(item, 255).ToList()).Items.Count);
			Assert.Throws<InvalidOperationException>(() => new HighValueData(Enumerable.Repeat(item, 256).ToList()));
		}

		[Fact]
		public void ItemParentKeysFlagsAndBadKeys()
		{
			// Parent keys are split on '|' and trimmed. The own name key counts for
			// HasNameKeyOrParentNameKey but not HasParentNameKey, and both gender flags may be set
			// together.
			HighValueItem item = new HighValueItem(HighValueType.Relation, "son in law", " child | in law ", HighValueFlags.Male | HighValueFlags.Female);
			Assert.Equal(new[] { "child", "in law" }, item.ParentNameKeys);
			Assert.True(item.HasNameKeyOrParentNameKey("son in law") && item.HasNameKeyOrParentNameKey("in law"));
			Assert.False(item.HasParentNameKey("son in law"));
			Assert.True(item.IsMale && item.IsFemale);
			Assert.True(item.CompareTo(new HighValueItem(HighValueType.Occupation, "farmer", "", HighValueFlags.None)) < 0);

			// A null name key throws ArgumentNullException, an empty segment between bars throws
			// InvalidDataException, and null parent text throws NullReferenceException.
			Assert.Throws<ArgumentNullException>(() => new HighValueItem(HighValueType.Relation, null, "", HighValueFlags.None));
			Assert.Throws<InvalidDataException>(() => new HighValueItem(HighValueType.Relation, "son", "child||kin", HighValueFlags.None));
			Assert.Throws<NullReferenceException>(() => new HighValueItem(HighValueType.Relation, "son", null, HighValueFlags.None));
		}
	}
}
