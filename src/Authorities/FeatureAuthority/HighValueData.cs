/*
 * Holds the HighValueItem entries found for one looked-up term, and converts them to and from a
 * compact binary form. Items come from a single item, a copied collection, or a BinaryReader.
 * Merge adds items of types not yet present. GetItem and GetNameKey look up the first item of a
 * type, returning null when there is none. ToBinary writes the layout the reader constructor
 * reads: a count byte, then for each item a type byte, two strings and a flags byte.
 */
using System;
using System.Collections.Generic;
using System.Collections.ObjectModel;
using System.IO;

namespace Augmentation.Authorities.FeatureAuthority
{
	[Serializable]
	public class HighValueData
	{
		public HighValueData(HighValueItem item)
		{
			items = new HighValueItem[]
			{
				item
			};
		}

		public HighValueData(ICollection<HighValueItem> items)
		{
			// Counts above 255 are rejected because ToBinary writes the count as a single byte.
			ValidateCount(items.Count);
			this.items = new HighValueItem[items.Count];
			items.CopyTo(this.items, 0);
		}

		public HighValueData(BinaryReader reader)
		{
			byte count = reader.ReadByte();
			items = new HighValueItem[count];
			for (int i = 0; i < count; i++)
			{
				items[i] = new HighValueItem((HighValueType)reader.ReadByte(), reader.ReadString(), reader.ReadString(), (HighValueFlags)reader.ReadByte());
			}
		}

		public HighValueItem GetItem(HighValueType type)
		{
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i].Type == type)
				{
					return items[i];
				}
			}
			return null;
		}

		public string GetNameKey(HighValueType type)
		{
			for (int i = 0; i < items.Length; i++)
			{
				if (items[i].Type == type)
				{
					return items[i].NameKey;
				}
			}
			return null;
		}

		/// <summary>
		/// Keeps the first item seen for each type, so merging {Person} into {Person, Place}
		/// changes nothing. A null argument leaves the items untouched.
		/// </summary>
		public void Merge(HighValueData data)
		{
			if (data != null)
			{
				List<HighValueItem> list = new List<HighValueItem>(items);
				foreach (HighValueItem highValueItem in data.items)
				{
					bool found = false;
					foreach (HighValueItem existing in list)
					{
						if (highValueItem.Type == existing.Type)
						{
							found = true;
							break;
						}
					}
					if (!found)
					{
						list.Add(highValueItem);
					}
				}
				items = list.ToArray();
			}
		}

		public void ToBinary(BinaryWriter writer)
		{
			// Sorts the stored array in place by type, so Items returns that order afterwards.
			Array.Sort(items);
			writer.Write((byte)items.Length);
			foreach (HighValueItem highValueItem in items)
			{
				writer.Write((byte)highValueItem.Type);
				writer.Write(highValueItem.NameKey);
				writer.Write(highValueItem.parentNameKeyString);
				writer.Write((byte)highValueItem.Flags);
			}
		}

		private void ValidateCount(int count)
		{
			if (count > byte.MaxValue)
			{
				throw new InvalidOperationException("Item count " + count + " is greater than max item count " + byte.MaxValue);
			}
		}

		public ReadOnlyCollection<HighValueItem> Items
		{
			get
			{
				return Array.AsReadOnly(items);
			}
		}

		private HighValueItem[] items;
	}
}
