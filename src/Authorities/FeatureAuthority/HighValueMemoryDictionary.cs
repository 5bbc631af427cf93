/*
 * Loads a gzip-compressed UTF-8 resource once, in the static constructor, into a process-wide map
 * from text keys to HighValueData. Lookups against that map go through the single Instance.
 * GlobalStringComparer compares keys both while loading and during lookup.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.IO.Compression;
using System.Text;
using Augmentation.Properties;
using Augmentation.Shared.Utility;

namespace Augmentation.Authorities.FeatureAuthority
{
	public class HighValueMemoryDictionary : IHighValueLookup
	{
		private HighValueMemoryDictionary()
		{
		}

		/// <summary>
		/// Returns null when the text is not a key.
		/// </summary>
		public HighValueData FindHighValueData(string text)
		{
			HighValueData result;
			dictionary.TryGetValue(text, out result);
			return result;
		}

		private static readonly Dictionary<string, HighValueData> dictionary;

		private static readonly HighValueMemoryDictionary instance;

		static HighValueMemoryDictionary()
		{
			dictionary = new Dictionary<string, HighValueData>(GlobalStringComparer.Instance);
			using StreamReader streamReader = new StreamReader(new GZipStream(new MemoryStream(Resources.HighValueDataAll_txt), CompressionMode.Decompress), Encoding.UTF8);
			string line;
			HashSet<string> keys = new HashSet<string>(GlobalStringComparer.Instance);
			while ((line = streamReader.ReadLine()) != null)
			{
				// Each tab-separated line holds a type number, name key, parent name keys,
				// variant, '|'-separated aliases and optional flag names, which are parsed
				// case-insensitively.
				string[] fields = line.Split('\t');
				HighValueType type = (HighValueType)int.Parse(fields[0]);
				string nameKey = fields[1];
				string parentNameKeys = fields[2];
				string variant = fields[3];
				string aliases = fields[4].Trim();
				HighValueFlags flags = HighValueFlags.None;
				if (!string.IsNullOrEmpty(fields[5]))
				{
					flags = (HighValueFlags)Enum.Parse(typeof(HighValueFlags), fields[5], true);
				}
				// The name key, the variant and each alias become keys, with hyphens in variants
				// and aliases turned into spaces. The set drops duplicates within the line.
				keys.Add(nameKey.Trim());
				keys.Add(variant.Replace('-', ' ').Trim());
				if (!string.IsNullOrEmpty(aliases))
				{
					foreach (string alias in aliases.Split('|'))
					{
						if (!string.IsNullOrEmpty(alias.Trim()))
						{
							keys.Add(alias.Replace('-', ' ').Trim());
						}
					}
				}
				foreach (string key in keys)
				{
					HighValueItem item = new HighValueItem(type, nameKey, parentNameKeys, flags);
					HighValueData data = new HighValueData(item);
					HighValueData existing;
					// A key shared by several lines collects one item per type, and Merge lets the
					// first line of each type win.
					if (dictionary.TryGetValue(key, out existing))
					{
						existing.Merge(data);
					}
					else
					{
						dictionary.Add(key, data);
					}
				}
				keys.Clear();
			}
			instance = new HighValueMemoryDictionary();
		}

		public static HighValueMemoryDictionary Instance
		{
			get
			{
				return instance;
			}
		}
	}
}
