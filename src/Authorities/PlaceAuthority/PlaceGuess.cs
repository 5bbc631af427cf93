/*
 * Pairs a Word with the place level it is guessed to name when no known place matched it;
 * PlaceParserList.AddGuesses builds these.
 */
using Augmentation.Shared.Utility;

namespace Augmentation.Authorities.PlaceAuthority
{
	public class PlaceGuess
	{
		public PlaceGuess(Word word, PlaceLevel level)
		{
			this.word = word;
			this.level = level;
		}

		public PlaceLevel Level
		{
			get
			{
				return level;
			}
		}

		public Word Word
		{
			get
			{
				return word;
			}
		}

		private PlaceLevel level;

		private Word word;
	}
}
