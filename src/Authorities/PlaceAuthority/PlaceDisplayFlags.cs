namespace Augmentation.Authorities.PlaceAuthority
{
   using System;

   /// <summary>
   /// Flags.
   /// </summary>
   [Flags]
   public enum PlaceDisplayFlags : byte
   {
      /// <summary>
      /// Display on card catalog.
      /// </summary>
      DisplayOnCardCatalog = 0x4,

      /// <summary>
      /// Display on cummunity.
      /// </summary>
      DisplayOnCommunity = 0x1,

      /// <summary>
      /// Display on site.
      /// </summary>
      DisplayOnSite = 0x2,

      /// <summary>
      /// No flags set.
      /// </summary>
      None = 0x0
   }
}
