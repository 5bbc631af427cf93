/*
 * Translates between compact one-byte culture ids and .NET CultureInfo objects for nine languages.
 * Each id constant is paired with a name constant, and that pairing is repeated by hand in all
 * three methods, so adding a language means adding a case to each. GetCultureById builds a culture
 * from an id. GetCultureIdByName goes the other way and falls back through parent cultures, so a
 * regional culture resolves to its neutral language's id. GetCultures lists every pair.
 */
using System;
using System.Collections.Generic;
using System.Globalization;

namespace Augmentation.Authorities
{
      public static class CultureMappings
    {
        /// <summary>
        /// Ids run from 0 to 8 with no gaps, and GetCultures returns the pairs in that order.
        /// </summary>
        public const byte CultureIdEnglish          = 0;
        public const byte CultureIdGerman           = 1;
        public const byte CultureIdItalian          = 2;
        public const byte CultureIdFrench           = 3;
        public const byte CultureIdSpanish          = 4;
        public const byte CultureIdSwedish          = 5;
        public const byte CultureIdChineseSimplified= 6;
        public const byte CultureIdHebrew           = 7;
        public const byte CultureIdDutch            = 8;

        /// <summary>
        /// GetCultureIdByName compares these names against a lowercased CultureInfo.Name, so they
        /// must stay lowercase; for example, "zh-chs" would never match if written as "zh-CHS".
        /// </summary>
        public const string CultureNameEnglish = "en";
        public const string CultureNameGerman = "de";
        public const string CultureNameItalian = "it";
        public const string CultureNameFrench = "fr";
        public const string CultureNameSpanish = "es";
        public const string CultureNameSwedish = "sv";
        public const string CultureNameChineseSimplified = "zh-chs";
        public const string CultureNameHebrew = "he";
        public const string CultureNameDutch = "nl";

        /// <summary>
        /// Each call returns a new CultureInfo instance; any byte outside 0–8 falls through the
        /// switch and throws ArgumentException.
        /// </summary>
        public static CultureInfo GetCultureById( byte id )
        {
            switch ( id )
            {
                case CultureIdEnglish:          return new CultureInfo( CultureNameEnglish );
                case CultureIdGerman:           return new CultureInfo( CultureNameGerman );
                case CultureIdItalian:          return new CultureInfo( CultureNameItalian );
                case CultureIdFrench:           return new CultureInfo( CultureNameFrench );
                case CultureIdSpanish:          return new CultureInfo( CultureNameSpanish );
                case CultureIdSwedish:          return new CultureInfo( CultureNameSwedish );
                case CultureIdChineseSimplified:return new CultureInfo( CultureNameChineseSimplified );
                case CultureIdHebrew:           return new CultureInfo( CultureNameHebrew );
                case CultureIdDutch:            return new CultureInfo( CultureNameDutch );
            }

            throw new ArgumentException( "Invalid culture id " + id.ToString() );
        }

        /// <summary>
        /// Tries an exact match on the lowercased name, then recurses on the parent culture.
        /// Example: "fr-CA" has no case of its own, its parent "fr" matches, and the result is 3.
        /// Passing a null culture fails at the Name access.
        /// </summary>
        public static byte GetCultureIdByName( CultureInfo culture )
        {
            switch ( culture.Name.ToLower() )
            {
                case CultureNameEnglish:            return CultureIdEnglish;
                case CultureNameGerman:             return CultureIdGerman;
                case CultureNameItalian:            return CultureIdItalian;
                case CultureNameFrench:             return CultureIdFrench;
                case CultureNameSpanish:            return CultureIdSpanish;
                case CultureNameSwedish:            return CultureIdSwedish;
                case CultureNameChineseSimplified:  return CultureIdChineseSimplified;
                case CultureNameHebrew:             return CultureIdHebrew;
                case CultureNameDutch:              return CultureIdDutch;
            }

            // The invariant culture is its own parent, so an unmatched chain ends there and throws
            // instead of recursing forever.
            if ( culture.Parent == null || culture.Parent.Equals( culture ) )
            {
                throw new ArgumentException( "No culture id exists for culture " + culture.Name );
            }

            return GetCultureIdByName( culture.Parent );
        }

        /// <summary>
        /// Builds a fresh list with new CultureInfo objects on every call, so callers may modify it
        /// without affecting later calls.
        /// </summary>
        public static List<KeyValuePair<CultureInfo, byte>> GetCultures()
        {
            return new List<KeyValuePair<CultureInfo, byte>>()
            {
                new KeyValuePair<CultureInfo, byte>(new CultureInfo(CultureNameEnglish), CultureIdEnglish),
                new KeyValuePair<CultureInfo, byte>(new CultureInfo(CultureNameGerman), CultureIdGerman),
                new KeyValuePair<CultureInfo, byte>(new CultureInfo(CultureNameItalian), CultureIdItalian),
                new KeyValuePair<CultureInfo, byte>(new CultureInfo(CultureNameFrench), CultureIdFrench),
                new KeyValuePair<CultureInfo, byte>(new CultureInfo(CultureNameSpanish), CultureIdSpanish),
                new KeyValuePair<CultureInfo, byte>(new CultureInfo(CultureNameSwedish), CultureIdSwedish),
                new KeyValuePair<CultureInfo, byte>(new CultureInfo(CultureNameChineseSimplified), CultureIdChineseSimplified),
                new KeyValuePair<CultureInfo, byte>(new CultureInfo(CultureNameHebrew), CultureIdHebrew),
                new KeyValuePair<CultureInfo, byte>(new CultureInfo(CultureNameDutch), CultureIdDutch)
            };
        }
    }

}
