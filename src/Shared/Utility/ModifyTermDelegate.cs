namespace Augmentation.Shared.Utility
{
   /// <summary>
   /// Modify term delegate.
   /// </summary>
   /// <param name="term">Term to modify.</param>
   /// <param name="atEnd">True = remove term modified as is already last element.</param>
   /// <returns>The string to remove from the current text.</returns>
   public delegate string ModifyTermDelegate(Word term, out bool atEnd);
}
