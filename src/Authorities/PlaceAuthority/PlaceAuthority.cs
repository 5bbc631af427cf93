/*
 * Great-circle distance, degree and radian conversion helpers, and fixed place ids.
 */
using System;

namespace Augmentation.Authorities.PlaceAuthority
{
	public static class PlaceAuthority
	{
		/// <summary>
		/// Uses the spherical law of cosines on arguments in radians, scaled by 6371 so the result
		/// is in kilometres; convert degrees with DegToRad first.
		/// </summary>
		public static float ComputeDistance(float lat1, float lon1, float lat2, float lon2)
		{
			return (float)(Math.Acos(Math.Sin(lat1) * Math.Sin(lat2) + Math.Cos(lat1) * Math.Cos(lat2) * Math.Cos(lon1 - lon2)) * 6371.0);
		}

		public static double DegToRad(double deg)
		{
			return deg * 0.017453292519943295;
		}

		public static double RadToDeg(double rad)
		{
			return rad * 57.29577951308232;
		}

		public const int UnitedKingdomPlaceId = 3257;

		public const int UnitedStatesPlaceId = 2;

		public const int USNavalAndMilitaryForcesPlaceId = 79683;
	}
}
