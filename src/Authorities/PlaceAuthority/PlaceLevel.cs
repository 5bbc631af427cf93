namespace Augmentation.Authorities.PlaceAuthority
{
   using System;

   /// <summary>
   /// Represents a place level.
   /// </summary>
   [Flags]
   public enum PlaceLevel : UInt16
   {
      /// <summary>
      /// All levels.
      /// </summary>
      All = 0xFFFF,

      /// <summary>
      /// City level.
      /// </summary>
      City = 0x0008,

      /// <summary>
      /// Continent level.
      /// </summary>
      Continent = 0x0100,

      /// <summary>
      /// Country (includes synonyms) level.
      /// </summary>
      Country = 0x0001,

      /// <summary>
      /// Country region (includes synonyms, or sub-country distinctions) level.
      /// </summary>
      CountryRegion = 0x0020,

      /// <summary>
      /// County (includes synonyms, parishes, and boroughs) level.
      /// </summary>
      County = 0x0004,

      /// <summary>
      /// County region (sub county level) level.
      /// </summary>
      CountyRegion = 0x0080,

      /// <summary>
      /// None level.
      /// </summary>
      None = 0x0,

      /// <summary>
      /// State (includes territories and subdivisions) level.
      /// </summary>
      State = 0x0002,

      /// <summary>
      /// State region level.
      /// </summary>
      StateRegion = 0x0040,

      /// <summary>
      /// Township level.
      /// </summary>
      Township = 0x0010
   }
}
