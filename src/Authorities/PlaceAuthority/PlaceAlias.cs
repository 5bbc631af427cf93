using System;

namespace Augmentation.Authorities.PlaceAuthority
{
	/// <summary>
	/// An alias for a place.
	/// </summary>
	public class PlaceAlias
	{
		/// <summary>
		/// Gets the alias type of the alias.
		/// </summary>
		public PlaceAliasType AliasType { get; private set; }

		/// <summary>
		/// Gets the locale ID of the alias.
		/// </summary>
		public Int32 LCID { get; private set; }

		/// <summary>
		/// Gets the name of the place alias.
		/// </summary>
		public String Name { get; private set; }

		/// <summary>
		/// Initializes a new place alias.
		/// </summary>
		/// <param name="name"></param>
		/// <param name="lcid"></param>
		/// <param name="aliasType"></param>
		public PlaceAlias(String name, Int32 lcid, PlaceAliasType aliasType)
		{
			// All values are fixed here; the properties have private setters, so an alias cannot
			// change after it is created.
			Name = name;
			LCID = lcid;
			AliasType = aliasType;
		}

		/// <summary>
		/// Displayable text.
		/// </summary>
		public override String ToString()
		{
			return String.Format("Name = {0}, LCID = {1}, AliasType = {2}", Name, LCID, AliasType);
		}
	}
}
