/*
 * Takes the first command-line argument and prints four readings of it in turn. It prints the date
 * read from it, each high-value term of every type, the text proper-cased as a name, and the
 * places found in it. Places come from ExamplePlaces, an in-memory IPlaceLookup built once from a
 * small table whose rows must list each parent before its children. It indexes places by folded
 * name, so both Springfields share one node, and by id. The lookup is disposed when the place loop
 * ends.
 */
using System;
using System.Collections.Generic;
using Augmentation.Authorities;
using Augmentation.Authorities.DateAuthority;
using Augmentation.Authorities.FeatureAuthority;
using Augmentation.Authorities.PlaceAuthority;
using Augmentation.Shared.Utility;

namespace Example
{
	/// <summary>
	/// Reads one text with each authority: the date, the high-value terms, the proper-cased text and
	/// the places matched against a handful of places that this program hands in.
	/// </summary>
	public static class Program
	{
		public static int Main(string[] args)
		{
			// An absent or blank argument prints usage and exits with code 1 instead of running
			// the parsers on nothing.
			if (args.Length == 0 || string.IsNullOrWhiteSpace(args[0]))
			{
				Console.WriteLine("usage: dotnet run --project examples/Example -- \"<text>\"");
				return 1;
			}

			string text = args[0];

			Console.WriteLine("Date: " + new DateParser().ParseInvariant(text).ToString(DateFormat.Iso8601Date));

			// Every HighValueType value is passed, so terms of all types are printed, in the
			// enum's order for each word.
			HighValueType[] types = (HighValueType[])Enum.GetValues(typeof(HighValueType));
			foreach (KeyValuePair<Word, HighValueItem> term in new HighValueParser().Parse(text, types))
			{
				Console.WriteLine("Term: {0} -> {1} {2}", term.Key.OriginalText, term.Value.Type, term.Value.NameKey);
			}

			Console.WriteLine("Cased: " + new ProperCase().ProperCaseText(text, CasingType.Name));

			using (ExamplePlaces places = new ExamplePlaces())
			{
				foreach (PlaceResult result in new PlaceParser(places).ParseRightToLeft(text).GetMostSpecificPlaces())
				{
					Console.WriteLine("Place: " + result.Place.GetFullHierarchy(new System.Text.StringBuilder(), "County", Place.UnknownGPid, null));
				}
			}

			return 0;
		}
	}

	/// <summary>
	/// The place lookup that a caller of PlaceParser supplies; here a few places held in memory.
	/// </summary>
	internal sealed class ExamplePlaces : IPlaceLookup
	{
		/// <summary>
		/// Keys compare under GlobalStringComparer, so "springfield" or "SPRINGFIELD" both find the
		/// one node that holds places 30 and 31.
		/// </summary>
		private readonly Dictionary<string, PlaceNode> nodesByName = new Dictionary<string, PlaceNode>(GlobalStringComparer.Instance);
		private readonly Dictionary<int, PlaceNode> nodesById = new Dictionary<int, PlaceNode>();

		public ExamplePlaces()
		{
			// id, name, level, parent id
			object[,] table =
			{
				{ 2, "United States", PlaceLevel.Country, 0 },
				{ 3257, "United Kingdom", PlaceLevel.Country, 0 },
				{ 10, "Illinois", PlaceLevel.State, 2 },
				{ 11, "Missouri", PlaceLevel.State, 2 },
				{ 12, "England", PlaceLevel.State, 3257 },
				{ 20, "Sangamon", PlaceLevel.County, 10 },
				{ 21, "Greene", PlaceLevel.County, 11 },
				{ 30, "Springfield", PlaceLevel.City, 20 },
				{ 31, "Springfield", PlaceLevel.City, 21 },
				{ 32, "London", PlaceLevel.City, 12 },
			};

			// Rows are keyed by id as they are read, so a later row finds its parent: Sangamon
			// (20) finds Illinois (10), added two rows earlier.
			Dictionary<int, PlaceProperties> properties = new Dictionary<int, PlaceProperties>();
			for (int row = 0; row < table.GetLength(0); row++)
			{
				PlaceProperties props = new PlaceProperties();
				props.PlaceId = (int)table[row, 0];
				props.Name = (string)table[row, 1];
				props.Level = (PlaceLevel)table[row, 2];
				// A parent id of 0, as on the countries, finds no entry, so parent keeps its
				// default; a child listed before its parent would get no parent either.
				properties.TryGetValue((int)table[row, 3], out PlaceProperties parent);
				props.Parent = parent;
				properties.Add(props.PlaceId, props);

				Place place = new Place(props);
				// Places sharing a name are gathered under one key, so the second Springfield row
				// joins the node made for the first.
				if (!nodesByName.TryGetValue(place.Name, out PlaceNode node))
				{
					nodesByName.Add(place.Name, node = new PlaceNode());
				}
				node.Add(place);
				// Dictionary.Add throws on a repeated key, so ids in the table must be unique,
				// unlike names.
				nodesById.Add(place.PlaceId, new PlaceNode(place));
			}
		}

		public PlaceNode FindPlaceByPlaceId(int placeId)
		{
			// An unknown id leaves node at its default, and that is what the caller gets.
			nodesById.TryGetValue(placeId, out PlaceNode node);
			return node;
		}

		public PlaceNode FindPlaces(string key)
		{
			nodesByName.TryGetValue(key, out PlaceNode node);
			return node;
		}

		/// <summary>
		/// Nothing to release, since the lookup holds only in-memory dictionaries.
		/// </summary>
		public void Dispose()
		{
		}
	}
}
