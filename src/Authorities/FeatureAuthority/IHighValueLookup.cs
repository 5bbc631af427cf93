namespace Augmentation.Authorities.FeatureAuthority
{
   using Augmentation.Authorities.PlaceAuthority;

   /// <summary>
   /// Lookup of High Value data.
   /// </summary>
   public interface IHighValueLookup
   {
      /// <summary>
      /// Finds High Value data for the given text.
      /// </summary>
      /// <param name="text">Text.</param>
      /// <returns>HighValueData, null if there are no matches.</returns>
      HighValueData FindHighValueData(string text);
   }
}
