using System;

namespace Augmentation.Authorities.FeatureAuthority
{
   /// <summary>
   /// High value flags.
   /// </summary>
   [Flags]
   public enum HighValueFlags : byte
   {
      /// <summary>
      /// Female.
      /// </summary>
      Female = 2,

      /// <summary>
      /// Male.
      /// </summary>
      Male = 1,

      /// <summary>
      /// No flags set.
      /// </summary>
      None = 0
   }
}
