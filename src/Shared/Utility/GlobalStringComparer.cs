using System.Collections.Generic;
using System.Text;

namespace Augmentation.Shared.Utility
{
	/// <summary>
	/// Compares strings by their folded, upper-cased characters, so case, accents and runs of word
	/// breaks do not count.
	/// </summary>
	public sealed class GlobalStringComparer : IEqualityComparer<string>
	{
		public static readonly GlobalStringComparer Instance = new GlobalStringComparer();

		private GlobalStringComparer()
		{
		}

		public bool Equals(string x, string y)
		{
			if (x == null || y == null)
			{
				return x == y;
			}

			ParseState stateX = new ParseState(x);
			ParseState stateY = new ParseState(y);

			while (true)
			{
				char c = stateX.GetNextCharUpper();
				if (c != stateY.GetNextCharUpper())
				{
					return false;
				}

				bool endX = c == '\0' && stateX.Position == x.Length;
				bool endY = c == '\0' && stateY.Position == y.Length;
				if (endX || endY)
				{
					return endX == endY;
				}
			}
		}

		public int GetHashCode(string text)
		{
			ParseState state = new ParseState(text);
			int hash = 17;
			char c;

			while ((c = state.GetNextCharUpper()) != '\0' || state.Position < text.Length)
			{
				hash = hash * 31 + c;
			}

			return hash;
		}

		/// <summary>
		/// Returns the folded text, or the text itself when it is already folded.
		/// </summary>
		public string Normalize(string text)
		{
			return ParseState.IsNormalized(text) ? text : Fold(text, false);
		}

		/// <summary>
		/// Folds text through ParseState, to upper case or as it comes.
		/// </summary>
		internal static string Fold(string text, bool upperCase)
		{
			ParseState state = new ParseState(text);
			StringBuilder builder = new StringBuilder(text.Length);
			char c;

			while ((c = upperCase ? state.GetNextCharUpper() : state.GetNextChar()) != '\0' || state.Position < text.Length)
			{
				builder.Append(c);
			}

			return builder.ToString();
		}
	}
}
