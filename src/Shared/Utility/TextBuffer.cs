using System;
using System.Collections.Generic;
using System.Linq;

namespace Augmentation.Shared.Utility
{
	/// <summary>
	/// High-performance mutable string class, using a char buffer internally.
	/// </summary>
	public sealed class TextBuffer
	{
		/// <summary>
		/// buffer.Length is the capacity and bufferPos is the text length. Slots from bufferPos
		/// onward hold stale characters and are never exposed.
		/// </summary>
		private char[] buffer;
		private int bufferPos;

		public TextBuffer()
		{
			this.buffer = new char[16];
		}

		/// <param name="capacity">The capacity of the buffer.</param>
		public TextBuffer(int capacity)
		{
			this.buffer = new char[capacity];
		}

		/// <summary>
		/// Creates a new <see cref="TextBuffer"/> using a <see cref="String"/>.
		/// </summary>
		public TextBuffer(string text)
		{
			bufferPos = text.Length;
			buffer = new char[bufferPos];
			text.CopyTo(0, buffer, 0, bufferPos);
		}

		/// <summary>
		/// Creates a new <see cref="TextBuffer"/> using a <see cref="String"/> at a specific index and 
		/// for a specific length.
		/// </summary>
		public TextBuffer(string text, int index, int length)
		{
			bufferPos = length;
			buffer = new char[bufferPos];
			text.CopyTo(index, buffer, 0, bufferPos);
		}

		/// <summary>
		/// Appends the passed character to the end of the buffer, expanding if necessary.
		/// </summary>
		public void Append(char c)
		{
			// Grows by about 10%, and always by at least one. For example, 16 grows to
			// Ceiling(17.6) = 18, and 0 grows to 1.
			if (bufferPos == buffer.Length)
				Array.Resize(ref buffer, Math.Max(buffer.Length + 1, (int)Math.Ceiling(buffer.Length * 1.1)));

			buffer[bufferPos++] = c;
		}

		/// <summary>
		/// Appends the passed text value to the end of the buffer, expanding if necessary.
		/// </summary>
		public void Append(string text)
		{
			// Grows to 110% of the needed length, truncated. For example, position 10 plus 5
			// characters gives 16. An exact fit also grows the buffer.
			if (bufferPos + text.Length >= buffer.Length)
				Array.Resize(ref buffer, ((int)((bufferPos + text.Length) * 1.1f)));

			text.CopyTo(0, buffer, bufferPos, text.Length);
			bufferPos += text.Length;
		}

		/// <summary>
		/// Empties the buffer and resets the used length to zero. Does
		/// not change the buffer size.
		/// </summary>
		public void Clear()
		{
			// Old characters stay in the array and are only hidden.
			this.bufferPos = 0;
		}

		/// <summary>
		/// Empties the buffer and resets the used length to zero, optionally
		/// resizing the buffer to the passed size.
		/// </summary>
		public void Clear(int size)
		{
			this.bufferPos = 0;
			// A size of zero or less keeps the current array.
			if (size > 0)
				this.buffer = new char[size];
		}

		/// <summary>
		/// Performs an implicit conversion from this <see cref="TextBuffer"/> to a
		/// <see cref="String"/>.
		/// </summary>
		public static implicit operator String(TextBuffer buffer)
		{
			// A null TextBuffer throws NullReferenceException here.
			return buffer.ToString();
		}

		/// <summary>
		/// Removes the last character, if any.
		/// </summary>
		public void RemoveLast()
		{
			if (bufferPos > 0)
				bufferPos--;
		}

		public override string ToString()
		{
			return this.Text;
		}

		#region Properties

		/// <summary>
		/// Gets or sets the character at the specified index.
		/// </summary>
		public char this[int index]
		{
			get
			{
				if (index < 0 || index >= bufferPos)
					throw new ArgumentOutOfRangeException(string.Format("Index must be greater than or equal to 0 and less than the current length {0}", bufferPos));

				return buffer[index];
			}
			set
			{
				if (index < 0 || index >= bufferPos)
					throw new ArgumentOutOfRangeException(string.Format("Index must be greater than or equal to 0 and less than the current length {0}", bufferPos));

				buffer[index] = value;
			}
		}

		/// <summary>
		/// The length of the text in the buffer.
		/// </summary>
		public int Length
		{
			get { return this.bufferPos; }
			set
			{
				// Length may only shrink or stay the same, so slots past the written text are
				// never exposed.
				if (value < 0 || value > bufferPos)
					throw new ArgumentOutOfRangeException(string.Format("Length must be greater than or equal to 0 and less than or equal to the current length {0}", bufferPos));

				this.bufferPos = value;
			}
		}

		/// <summary>
		/// The string value of the buffer.
		/// </summary>
		public string Text
		{
			// Returns a copy, so later edits to the buffer do not change the returned string.
			get { return new string(buffer, 0, bufferPos); }
			set
			{
				Clear();
				Append(value);
			}
		}

		#endregion
	}
}
