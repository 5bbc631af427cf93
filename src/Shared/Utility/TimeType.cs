namespace Augmentation.Shared.Utility
{
   /// <summary>
   /// Represents time formatting options
   /// </summary>
   public enum TimeType : byte
   {
      /// <summary>
      /// Days.
      /// </summary>
      Days = 6,

      /// <summary>
      /// Day:Hours:Minutes:Seconds.
      /// </summary>
      DHMS = 8,

      /// <summary>
      /// Day:Hours:Minutes:Seconds.Microseconds.
      /// </summary>
      DHMSI = 9,

      /// <summary>
      /// Hours.
      /// </summary>
      Hours = 5,

      /// <summary>
      /// Microseconds.
      /// </summary>
      Microseconds = 1,

      /// <summary>
      /// Milliseconds.
      /// </summary>
      Milliseconds = 2,

      /// <summary>
      /// Minutes.
      /// </summary>
      Minutes = 4,

      /// <summary>
      /// Nanoseconds.
      /// </summary>
      Nanoseconds = 0,

      /// <summary>
      /// Seconds.
      /// </summary>
      Seconds = 3,

      /// <summary>
      /// Weeks.
      /// </summary>
      Weeks = 7
   }
}
