namespace Augmentation.Authorities.DateAuthority
{
   /// <summary>
   /// Represent the date type.
   /// </summary>
   public enum DateType : sbyte
   {
      /// <summary>
      /// Day of month.
      /// </summary>
      DayOfMonth = 0,

      /// <summary>
      /// Day of week.
      /// </summary>
      DayOfWeek = 1,

      /// <summary>
      /// Month of year.
      /// </summary>
      MonthOfYear = 2
   }
}
