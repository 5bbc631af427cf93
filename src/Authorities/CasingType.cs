namespace Augmentation.Authorities
{
   /// <summary>
   /// Types of words, rules for determining casing.
   /// </summary>
   public enum CasingType
   {
      /// <summary>
      /// Names.
      /// </summary>
      Name,

      /// <summary>
      /// Dates.
      /// </summary>
      Date,

      /// <summary>
      /// Places.
      /// </summary>
      Place,

      /// <summary>
      /// General.
      /// </summary>
      General
   }
}
