namespace Augmentation.Authorities.PlaceAuthority
{
   using System;

   /// <summary>
   /// Lookup of places.
   /// </summary>
   public interface IPlaceLookup : IDisposable
   {
      /// <summary>
      /// Finds the place nodes by the given place identity value.
      /// </summary>
      /// <param name="placeId">Place ID.</param>
      /// <returns>PlaceNode, null if there are no matches.</returns>
      PlaceNode FindPlaceByPlaceId(Int32 placeId);

      /// <summary>
      /// Finds the Place nodes with all the given parameters.
      /// </summary>
      /// <param name="key">Key.</param>
      /// <returns>PlaceNode, null if there are no maches.</returns>
      PlaceNode FindPlaces(String key);
   }
}
