namespace Augmentation.Authorities.DateAuthority
{
   /// <summary>
   /// Represents the date formatting options.
   /// </summary>
   public enum DateFormat : byte
   {
      /// <summary>
      /// Iso8601.
      /// </summary>
      Iso8601 = 0,

      /// <summary>
      /// Iso8601Date.
      /// </summary>
      Iso8601Date = 4,

      /// <summary>
      /// Iso8601Duration.
      /// </summary>
      Iso8601Duration = 3,

      /// <summary>
      /// Iso8601Readable.
      /// </summary>
      Iso8601Readable = 1,

      /// <summary>
      /// Long date.
      /// </summary>
      Long = 2
   }
}
