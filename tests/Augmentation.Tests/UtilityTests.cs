/*
 * Checks TextBuffer growth and edits, PerformanceTimer formatting in each time unit, and Word
 * offsets into its source text.
 */
using System;
using System.Threading;
using Augmentation.Shared.Utility;
using Xunit;

namespace Augmentation.Tests
{
	/// <summary>
	/// The small utilities TextBuffer, PerformanceTimer and Word.
	/// </summary>
	public class UtilityTests
	{
		[Fact]
		public void TextBufferGrowsPastItsCapacity()
		{
			// Starting with room for 2 characters, the appends of single characters and strings
			// grow the buffer to 45.
			TextBuffer buffer = new TextBuffer(2);
			buffer.Append('a');
			buffer.Append("bcd");
			buffer.Append('e');
			buffer.Append(new string('f', 40));
			Assert.Equal(45, buffer.Length);
			Assert.Equal("abcde", ((string)buffer).Substring(0, 5));
			// The (text, offset, length) constructor takes "xyz" from position 1 of "wxyz!".
			Assert.Equal("xyz", new TextBuffer("wxyz!", 1, 3).Text);
			Assert.Equal("ab", new TextBuffer("ab").ToString());
			// A buffer made from an empty string still grows on append.
			TextBuffer empty = new TextBuffer("");
			empty.Append('q');
			empty.Append("rs");
			Assert.Equal("qrs", empty.Text);
		}

		[Fact]
		public void TextBufferEditsAndItsErrors()
		{
			TextBuffer buffer = new TextBuffer();
			buffer.Text = "abc";
			buffer[0] = 'X';
			Assert.Equal('c', buffer[2]);
			buffer.RemoveLast();
			Assert.Equal("Xb", buffer.Text);
			// Setting Length can cut the text but not extend it, and the indexer is bounded by
			// Length rather than capacity.
			buffer.Length = 1;
			Assert.Equal("X", buffer.Text);
			Assert.Throws<ArgumentOutOfRangeException>(() => buffer[1]);
			Assert.Throws<ArgumentOutOfRangeException>(() => buffer[-1] = 'a');
			Assert.Throws<ArgumentOutOfRangeException>(() => buffer.Length = 2);
			Assert.Throws<ArgumentOutOfRangeException>(() => buffer.Length = -1);
			buffer.Clear();
			// RemoveLast on an empty buffer leaves it empty without throwing.
			buffer.RemoveLast();
			Assert.Equal("", buffer.Text);
			buffer.Append("kept");
			// Clear with a capacity, even 0, leaves a buffer that still accepts appends.
			buffer.Clear(0);
			buffer.Append('n');
			buffer.Clear(8);
			buffer.Append("new");
			Assert.Equal("new", buffer.Text);
		}

		/// <summary>
		/// Each unit's text is the elapsed seconds times that unit's rate, in the 0.0000 format,
		/// followed by a space and the unit name. For example, 0.0052 seconds reads "5.2000
		/// milliseconds".
		/// </summary>
		[Theory]
		[InlineData(TimeType.Nanoseconds, " nanoseconds", 1e9)]
		[InlineData(TimeType.Microseconds, " microseconds", 1e6)]
		[InlineData(TimeType.Milliseconds, " milliseconds", 1e3)]
		[InlineData(TimeType.Seconds, " seconds", 1)]
		[InlineData(TimeType.Minutes, " minutes", 1 / 60d)]
		[InlineData(TimeType.Hours, " hours", 1 / 3600d)]
		[InlineData(TimeType.Days, " days", 1 / 86400d)]
		[InlineData(TimeType.Weeks, " weeks", 1 / 604800d)]
		public void TimerWritesTheElapsedTimeInEachUnit(TimeType type, string unit, double perSecond)
		{
			PerformanceTimer timer = PerformanceTimer.StartNew();
			// Sleeping gives a non-zero elapsed time to scale.
			Thread.Sleep(5);
			timer.Stop();
			string text = timer.GetDurationString(type);
			Assert.EndsWith(unit, text);
			Assert.Equal((timer.Elapsed.TotalSeconds * perSecond).ToString("0.0000"), text.Substring(0, text.Length - unit.Length));
		}

		[Fact]
		public void TimerWritesDaysHoursMinutesSecondsAndRejectsOtherTypes()
		{
			PerformanceTimer timer = new PerformanceTimer();
			// A timer that was never started reads zero in both the day:hour:minute:second forms,
			// the second one with milliseconds.
			Assert.Equal("00:00:00:00", timer.GetDurationString(TimeType.DHMS));
			Assert.Equal("00:00:00:00.000", timer.GetDurationString(TimeType.DHMSI));
			// A value outside the named enum members throws.
			Assert.Throws<ArgumentOutOfRangeException>(() => timer.GetDurationString((TimeType)10));
		}

		[Fact]
		public void WordChecksItsOffsetsAgainstTheText()
		{
			// OriginalText is the slice of the full text at the offset and length, not the word's
			// own text.
			Word word = new Word("SMITH", "John Smith", 5, 5);
			Assert.Equal("Smith", word.OriginalText);
			// An offset and length that run past the end of the full text throw.
			Assert.Throws<ArgumentException>(() => new Word("x", "John", 3, 2));
			// With no full text, the offset and length reset to zero and both texts read empty.
			Word loose = new Word("x", null, 3, 2);
			Assert.Equal(("", "", 0, 0), (loose.FullOriginalText, loose.OriginalText, loose.Offset, loose.Length));
		}
	}
}
