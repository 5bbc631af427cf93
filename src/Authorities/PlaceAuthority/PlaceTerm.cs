/*
 * Pairs a parsed Word with the PlaceNode it matched. A null node marks an unmatched word that
 * PlaceParserList.AddGuesses may turn into a guess.
 */
using Augmentation.Shared.Utility;

namespace Augmentation.Authorities.PlaceAuthority
{
	public class PlaceTerm
	{
		public PlaceTerm(Word word, PlaceNode node)
		{
			this.word = word;
			this.node = node;
		}

		public PlaceNode Node
		{
			get
			{
				return node;
			}
		}

		public Word Word
		{
			get
			{
				return word;
			}
		}

		private PlaceNode node;

		private Word word;
	}
}
