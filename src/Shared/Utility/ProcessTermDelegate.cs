namespace Augmentation.Shared.Utility
{
   /// <summary>
   /// Process term delegate.
   /// </summary>
   /// <param name="term">Term to process.</param>
   /// <returns>Result of processing the term.</returns>
   public delegate bool ProcessTermDelegate(Word term);
}
