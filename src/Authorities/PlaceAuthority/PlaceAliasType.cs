namespace Augmentation.Authorities.PlaceAuthority
{
   /// <summary>
   /// Types of place aliases.
   /// </summary>
   public enum PlaceAliasType : byte
   {
      /// <summary>
      /// Alternate name.
      /// </summary>
      AlternateName = 0x6,

      /// <summary>
      /// FIPS code.
      /// </summary>
      FIPSCode = 0x8,

      /// <summary>
      /// Historical name.
      /// </summary>
      HistoricalName = 0x7,

      /// <summary>
      /// LDS temple code.
      /// </summary>
      LDSTempleCode = 0x9,

      /// <summary>
      /// Misspelling.
      /// </summary>
      Misspelling = 0x0,

      /// <summary>
      /// Other abbreviation.
      /// </summary>
      OtherAbbreviation = 0x1,

      /// <summary>
      /// Standard abbreviation.
      /// </summary>
      StandardAbbreviation = 0x3,

      /// <summary>
      /// Standard name.
      /// </summary>
      StandardName = 0x2,

      /// <summary>
      /// Three letter ISO code.
      /// </summary>
      ThreeLetterISOCode = 0x5,

      /// <summary>
      /// Two letter ISO code.
      /// </summary>
      TwoLetterISOCode = 0x4
   }
}
