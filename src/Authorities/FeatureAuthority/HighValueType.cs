namespace Augmentation.Authorities.FeatureAuthority
{
   /// <summary>
   /// High value types.
   /// </summary>
   public enum HighValueType : byte
   {
      /// <summary>
      /// Airline.
      /// </summary>
      Airline = 9,

      /// <summary>
      /// Airport.
      /// </summary>
      Airport = 10,

      /// <summary>
      /// Cause of death.
      /// </summary>
      CauseOfDeath = 7,

      /// <summary>
      /// Ethnicity.
      /// </summary>
      Ethnicity = 1,

      /// <summary>
      /// Event.
      /// </summary>
      Event = 13,

      /// <summary>
      /// Gender.
      /// </summary>
      Gender = 2,

      /// <summary>
      /// Head.
      /// </summary>
      Head = 12,

      /// <summary>
      /// Marital status.
      /// </summary>
      MaritalStatus = 3,

      /// <summary>
      /// Military rank.
      /// </summary>
      MilitaryRank = 8,

      /// <summary>
      /// Nationality.
      /// </summary>
      Nationality = 14,

      /// <summary>
      /// Occupation.
      /// </summary>
      Occupation = 5,

      /// <summary>
      /// Other.
      /// </summary>
      Other = 0xFF,

      /// <summary>
      /// Race.
      /// </summary>
      Race = 0,

      /// <summary>
      /// Relation.
      /// </summary>
      Relation = 4,

      /// <summary>
      /// Religion.
      /// </summary>
      Religion = 6,

      /// <summary>
      /// Vessel.
      /// </summary>
      Vessel = 11
   }
}
