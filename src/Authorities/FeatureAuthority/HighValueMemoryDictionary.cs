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

		public HighValueData FindHighValueData(string text)
		{
			HighValueData result;
			dictionary.TryGetValue(text, out result);
			return result;
		}

		private static readonly Dictionary<string, HighValueData> dictionary;

		private static readonly HighValueMemoryDictionary instance;

		/// <summary>
		/// Each line is tab separated: type, name key, parent keys, a variant, a pipe-separated
		/// alias list and optional flag names.
		/// </summary>
		static HighValueMemoryDictionary()
		{
			dictionary = new Dictionary<string, HighValueData>(GlobalStringComparer.Instance);
			MemoryStream stream = new MemoryStream(Resources.HighValueDataAll_txt);
			Encoding utf8 = Encoding.UTF8;
			using StreamReader streamReader = new StreamReader(new GZipStream(stream, CompressionMode.Decompress), utf8);
			string text;
			// Collects every spelling for one line so a key repeated in name, variant and aliases
			// gets the item only once.
			HashSet<string> hashSet = new HashSet<string>(GlobalStringComparer.Instance);
			while ((text = streamReader.ReadLine()) != null)
			{
				string[] array = text.Split('\t');
				HighValueType type = (HighValueType)(byte)int.Parse(array[0]);
				string text2 = array[1];
				string parentNameKeys = array[2];
				string value = array[3];
				string text3 = array[4].Trim();
				HighValueFlags flags = HighValueFlags.None;
				if (!string.IsNullOrEmpty(array[5].ToString()))
				{
					// Flags are parsed by name, ignoring case; an unknown name throws and stops
					// the type from loading.
					flags = (HighValueFlags)Enum.Parse(typeof(HighValueFlags), array[5].ToString(), true);
				}
				hashSet.Add(text2.Trim());
				// Hyphens become spaces so "a-b" text matches the same key as "a b".
				hashSet.Add(value.Replace('-', ' ').Trim());
				if (!string.IsNullOrEmpty(text3))
				{
					string[] array2 = text3.Split('|');
					foreach (string text4 in array2)
					{
						if (!string.IsNullOrEmpty(text4.Trim()))
						{
							hashSet.Add(text4.Replace('-', ' ').Trim());
						}
					}
				}
				// A fresh item per key; when the key already exists, Merge keeps the earlier
				// line's item for the same type.
				foreach (string key in hashSet)
				{
					HighValueItem item = new HighValueItem(type, text2, parentNameKeys, flags);
					HighValueData highValueData = new HighValueData(item);
					HighValueData highValueData2;
					if (dictionary.TryGetValue(key, out highValueData2))
					{
						highValueData2.Merge(highValueData);
					}
					else
					{
						dictionary.Add(key, highValueData);
					}
				}
				hashSet.Clear();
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
