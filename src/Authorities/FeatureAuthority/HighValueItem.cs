/*
 * Describes one classified term: its type, its name key, the parent name keys it sits under, and
 * its gender flags. The constructor splits the '|'-delimited parent string into trimmed keys. It
 * also keeps the trimmed whole string for serialization and ToString. The lookup methods match a
 * text against the name key and the parent keys by exact string equality.
 */
using System;
using System.Collections.Generic;
using System.IO;

namespace Augmentation.Authorities.FeatureAuthority
{
	[Serializable]
	public class HighValueItem : IComparable<HighValueItem>
	{
		public HighValueItem(HighValueType type, string nameKey, string parentNameKeys, HighValueFlags flags)
		{
			this.type = type;
			if (nameKey == null)
			{
				throw new ArgumentNullException("nameKey", "NameKey must not be null");
			}
			this.nameKey = nameKey;
			parentNameKeyString = parentNameKeys.Trim();
			// Each piece is trimmed after splitting and must be non-empty, so "a||b" or a trailing
			// "a|" throws InvalidDataException. An empty string gives no parents.
			if (!string.IsNullOrEmpty(parentNameKeys))
			{
				this.parentNameKeys = parentNameKeys.Split(ParentNameKeyDelimiter);
				for (int i = 0; i < this.parentNameKeys.Length; i++)
				{
					if ((this.parentNameKeys[i] = this.parentNameKeys[i].Trim()).Length == 0)
					{
						throw new InvalidDataException("Empty parent name key found for high value item, " + ToString());
					}
				}
			}
			else
			{
				this.parentNameKeys = new string[0];
			}
			this.flags = flags;
		}

		/// <summary>
		/// Orders by type only; HighValueData.ToBinary relies on this when it sorts.
		/// </summary>
		public int CompareTo(HighValueItem item)
		{
			return type.CompareTo(item.type);
		}

		public bool HasNameKeyOrParentNameKey(string text)
		{
			if (nameKey != text)
			{
				return HasParentNameKey(text);
			}
			return true;
		}

		public bool HasParentNameKey(string text)
		{
			foreach (string parentNameKey in parentNameKeys)
			{
				if (parentNameKey == text)
				{
					return true;
				}
			}
			return false;
		}

		public override string ToString()
		{
			return string.Format("Type: {0}, NameKey: {1}, ParentNameKeys: {2}, Flags: {3}", type, nameKey, parentNameKeyString, flags);
		}

		private HighValueFlags flags;

		public HighValueFlags Flags
		{
			get
			{
				return flags;
			}
		}

		/// <summary>
		/// Flags are tested bit by bit, so one item can report both IsFemale and IsMale.
		/// </summary>
		public bool IsFemale
		{
			get
			{
				return (flags & HighValueFlags.Female) != HighValueFlags.None;
			}
		}

		public bool IsMale
		{
			get
			{
				return (flags & HighValueFlags.Male) != HighValueFlags.None;
			}
		}

		private string nameKey;

		public string NameKey
		{
			get
			{
				return nameKey;
			}
		}

		public const char ParentNameKeyDelimiter = '|';

		private string[] parentNameKeys;

		internal string parentNameKeyString;

		public ICollection<string> ParentNameKeys
		{
			get
			{
				return parentNameKeys;
			}
		}

		private HighValueType type;

		public HighValueType Type
		{
			get
			{
				return type;
			}
		}
	}
}
