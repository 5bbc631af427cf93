using System;

namespace Augmentation.Shared.Utility
{
	/// <summary>
	/// Replacement for System.String class which is not suitable in some mod cases
	/// because some of them want to use spoofed words, but the proper original
	/// text must be available for fonts not support the spoofed characters.
	/// </summary>
	public class Word
	{
		private string fullOriginalText;
		private int length;
		private int offset;
		private string text;

		/// <exception cref="System.ArgumentException">Thrown when the offset and length refer to a location outside the original text.</exception>
		public Word(string text, string fullOriginalText, int offset, int length)
		{
			this.text = text;
			this.fullOriginalText = fullOriginalText;

			// With null or empty original text there is no range check. Offset and length stay 0,
			// and OriginalText is empty.
			if (string.IsNullOrEmpty(fullOriginalText))
			{
				fullOriginalText = string.Empty;
				return;
			}

			// For example, with original "abcde", offset 3 and length 2 pass, while length 3
			// throws.
			if (offset + length > fullOriginalText.Length)
				throw new ArgumentException(string.Format("Offset and length refer to a location outside original text. Offset = {0}, Length = {1}, Original Text = {2}, Word Text = {3}", offset, length, fullOriginalText, text));

			this.offset = offset;
			this.length = length;
		}

		/// <summary>
		/// There is no range check here. If offset + length leaves the original text, OriginalText
		/// throws from Substring.
		/// </summary>
		internal void ModifyOffset(int amount)
		{
			offset += amount;
		}

		public override string ToString()
		{
			return string.Format("Text: {0}, Original Text: {1}, Offset: {2}, Length: {3}", text, OriginalText, offset, length);
		}

		#region Properties

		public string FullOriginalText
		{
			get { return fullOriginalText ?? string.Empty; }
		}

		/// <summary>
		/// Gets the length of the substring which is the original text contained in this instance.
		/// </summary>
		public int Length
		{
			get { return length; }
		}

		public int Offset
		{
			get { return offset; }
		}

		/// <summary>
		/// Gets the substring which is the original text contained in this instance.
		/// </summary>
		public string OriginalText
		{
			get { return string.IsNullOrEmpty(fullOriginalText) ? string.Empty : fullOriginalText.Substring(offset, length); }
		}

		/// <summary>
		/// Gets the substring which is the text contained in this instance.
		/// </summary>
		public string Text
		{
			get { return text; }
		}

		#endregion
	}
}
