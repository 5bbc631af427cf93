using System;
using System.Linq;
using System.Text;

namespace Augmentation.Shared.Utility
{
    /// <summary>
    /// A mutable struct that walks one string and yields its folded characters one at a time.
    /// Copying a value of this struct copies its position too, so each copy advances independently
    /// of the others.
    /// </summary>
    internal struct ParseState
    {
        //
        //  normalization map from code point (UCS-2) to replacement string
        //
        static readonly string[] charMappings;

        //
        //  Initialize mapping table.
        //  
        static ParseState()
        {
            // One slot per UTF-16 code unit, indexed directly by the char value. A null slot means
            // the character stands for itself. Any other slot holds the replacement text, which is
            // always at least one character long.
            charMappings = new string[ 65536 ];

            // A single builder is reused for every character. It is cleared at the start of each
            // pass further down.
            StringBuilder sb = new StringBuilder();

            //
            //  add explicit mappings for characters that have no compatibility decomposition,
            //  then derive the remaining mappings from the compatibility decomposition
            //
            for ( char ch = ( char )1; ch < ( char )65535; ch++ )
            {
                //
                //  skip surrogates and unassigned code points
                //  
                switch ( char.GetUnicodeCategory( ch ) )
                {
                    // A lone surrogate is not a valid string on its own, so String.Normalize would
                    // throw on it. Skipping it here leaves the slot null, and the unit passes
                    // through unchanged.
                    case System.Globalization.UnicodeCategory.Surrogate: // C
                    // Unassigned code points have nothing to decompose, so they also keep a null
                    // slot and pass through unchanged.
                    case System.Globalization.UnicodeCategory.OtherNotAssigned: //Cn
                        continue;
                }

                // Each explicit case writes its slot and then continues, which skips the FormKD
                // step below. An entry here therefore takes precedence over whatever compatibility
                // decomposition would produce for that character.
                switch ( ch )
                {
                    case 'Ð' /* U+D0 LATIN CAPITAL LETTER ETH */:
                        charMappings[ ( int )ch ] = "D";
                        continue;

                    case 'Ø' /* U+D8 LATIN CAPITAL LETTER O WITH STROKE */:
                        charMappings[ ( int )ch ] = "O";
                        continue;

                    case '²' /* U+B2 SUPERSCRIPT TWO */:
                        charMappings[ ( int )ch ] = "2";
                        continue;

                    case '³' /* U+B3	SUPERSCRIPT THREE */:
                        charMappings[ ( int )ch ] = "3";
                        continue;

                    case 'Æ' /* U+C6	LATIN CAPITAL LETTER AE */:
                        charMappings[ ( int )ch ] = "AE";
                        continue;

                    case 'Þ' /* U+DE	LATIN CAPITAL LETTER THORN */:
                        charMappings[ ( int )ch ] = "Th";
                        continue;

                    case 'ß' /* U+DF	LATIN SMALL LETTER SHARP S */:
                        charMappings[ ( int )ch ] = "ss";
                        continue;

                    case 'æ' /* U+E6	LATIN SMALL LETTER AE */:
                        charMappings[ ( int )ch ] = "ae";
                        continue;

                    case 'ð' /* U+F0	LATIN SMALL LETTER ETH */:
                        charMappings[ ( int )ch ] = "d";
                        continue;

                    case 'ø' /* U+F8	LATIN SMALL LETTER O WITH STROKE */:
                        charMappings[ ( int )ch ] = "o";
                        continue;

                    case 'þ' /* U+FE	LATIN SMALL LETTER THORN */:
                        charMappings[ ( int )ch ] = "th";
                        continue;

                    case 'ı' /* U+131	LATIN SMALL LETTER DOTLESS I */:
                        charMappings[ ( int )ch ] = "i";
                        continue;

                    case 'ĸ' /* U+138	LATIN SMALL LETTER KRA */:
                        charMappings[ ( int )ch ] = "k";
                        continue;

                    case 'Đ' /* U+110	LATIN CAPITAL LETTER D WITH STROKE */:
                        charMappings[ ( int )ch ] = "D";
                        continue;

                    case 'đ' /* U+111	LATIN SMALL LETTER D WITH STROKE */:
                        charMappings[ ( int )ch ] = "d";
                        continue;

                    case 'Ħ' /* U+126	LATIN CAPITAL LETTER H WITH STROKE */:
                        charMappings[ ( int )ch ] = "H";
                        continue;

                    case 'ħ' /* U+127	LATIN SMALL LETTER H WITH STROKE */:
                        charMappings[ ( int )ch ] = "h";
                        continue;

                    case 'Ł' /* U+141	LATIN CAPITAL LETTER L WITH STROKE */:
                        charMappings[ ( int )ch ] = "L";
                        continue;

                    case 'ł' /* U+142	LATIN SMALL LETTER L WITH STROKE */:
                        charMappings[ ( int )ch ] = "l";
                        continue;

                    case 'Ŋ' /* U+14A	LATIN CAPITAL LETTER ENG */:
                        charMappings[ ( int )ch ] = "NG";
                        continue;

                    case 'ŋ' /* U+14B	LATIN SMALL LETTER ENG */:
                        charMappings[ ( int )ch ] = "ng";
                        continue;

                    case 'Œ' /* U+152	LATIN CAPITAL LIGATURE OE */:
                        charMappings[ ( int )ch ] = "OE";
                        continue;

                    case 'œ' /* U+153	LATIN SMALL LIGATURE OE */:
                        charMappings[ ( int )ch ] = "oe";
                        continue;

                    case 'Ŧ' /* U+166	LATIN CAPITAL LETTER T WITH STROKE */:
                        charMappings[ ( int )ch ] = "T";
                        continue;

                    case 'ŧ' /* U+167	LATIN SMALL LETTER T WITH STROKE */:
                        charMappings[ ( int )ch ] = "t";
                        continue;

                    case 'ƀ' /* U+180	LATIN SMALL LETTER B WITH STROKE */:
                        charMappings[ ( int )ch ] = "b";
                        continue;

                    case 'Ɓ' /* U+181	LATIN CAPITAL LETTER B WITH HOOK */:
                        charMappings[ ( int )ch ] = "B";
                        continue;

                    case 'Ƃ' /* U+182	LATIN CAPITAL LETTER B WITH TOPBAR */:
                        charMappings[ ( int )ch ] = "B";
                        continue;

                    case 'ƃ' /* U+183	LATIN SMALL LETTER B WITH TOPBAR */:
                        charMappings[ ( int )ch ] = "b";
                        continue;

                    case 'Ƅ' /* U+184	LATIN CAPITAL LETTER TONE SIX */:
                        charMappings[ ( int )ch ] = "6";
                        continue;

                    case 'ƅ' /* U+185	LATIN SMALL LETTER TONE SIX */:
                        charMappings[ ( int )ch ] = "6";
                        continue;

                    case 'Ɔ' /* U+186	LATIN CAPITAL LETTER OPEN O */:
                        charMappings[ ( int )ch ] = "O";
                        continue;

                    case 'Ƈ' /* U+187	LATIN CAPITAL LETTER C WITH HOOK */:
                        charMappings[ ( int )ch ] = "C";
                        continue;

                    case 'ƈ' /* U+188	LATIN SMALL LETTER C WITH HOOK */:
                        charMappings[ ( int )ch ] = "c";
                        continue;

                    case 'Ɖ' /* U+189	LATIN CAPITAL LETTER AFRICAN D */:
                        charMappings[ ( int )ch ] = "D";
                        continue;

                    case 'Ɗ' /* U+18A	LATIN CAPITAL LETTER D WITH HOOK */:
                        charMappings[ ( int )ch ] = "D";
                        continue;

                    case 'Ƌ' /* U+18B	LATIN CAPITAL LETTER D WITH TOPBAR */:
                        charMappings[ ( int )ch ] = "D";
                        continue;

                    case 'ƌ' /* U+18C	LATIN SMALL LETTER D WITH TOPBAR */:
                        charMappings[ ( int )ch ] = "d";
                        continue;

                    case 'ƍ' /* U+18D	LATIN SMALL LETTER TURNED DELTA */:
                        charMappings[ ( int )ch ] = "d";
                        continue;

                    case 'Ǝ' /* U+18E	LATIN CAPITAL LETTER REVERSED E */:
                        charMappings[ ( int )ch ] = "E";
                        continue;

                    case 'Ə' /* U+18F	LATIN CAPITAL LETTER SCHWA */:
                        charMappings[ ( int )ch ] = "E";
                        continue;

                    case 'Ɛ' /* U+190	LATIN CAPITAL LETTER OPEN E */:
                        charMappings[ ( int )ch ] = "E";
                        continue;

                    case 'Ƒ' /* U+191	LATIN CAPITAL LETTER F WITH HOOK */:
                        charMappings[ ( int )ch ] = "F";
                        continue;

                    case 'ƒ' /* U+192	LATIN SMALL LETTER F WITH HOOK */:
                        charMappings[ ( int )ch ] = "f";
                        continue;

                    case 'Ɠ' /* U+193	LATIN CAPITAL LETTER G WITH HOOK */:
                        charMappings[ ( int )ch ] = "G";
                        continue;

                    case 'Ɣ' /* U+194	LATIN CAPITAL LETTER GAMMA */:
                        charMappings[ ( int )ch ] = "G";
                        continue;

                    case 'ƕ' /* U+195	LATIN SMALL LETTER HV */:
                        charMappings[ ( int )ch ] = "hv";
                        continue;

                    case 'Ɩ' /* U+196	LATIN CAPITAL LETTER IOTA */:
                        charMappings[ ( int )ch ] = "I";
                        continue;

                    case 'Ɨ' /* U+197	LATIN CAPITAL LETTER I WITH STROKE */:
                        charMappings[ ( int )ch ] = "I";
                        continue;

                    case 'Ƙ' /* U+198	LATIN CAPITAL LETTER K WITH HOOK */:
                        charMappings[ ( int )ch ] = "K";
                        continue;

                    case 'ƙ' /* U+199	LATIN SMALL LETTER K WITH HOOK */:
                        charMappings[ ( int )ch ] = "k";
                        continue;

                    case 'ƚ' /* U+19A	LATIN SMALL LETTER L WITH BAR */:
                        charMappings[ ( int )ch ] = "l";
                        continue;

                    case 'ƛ' /* U+19B	LATIN SMALL LETTER LAMBDA WITH STROKE */:
                        charMappings[ ( int )ch ] = "l";
                        continue;

                    case 'Ɯ' /* U+19C	LATIN CAPITAL LETTER TURNED M */:
                        charMappings[ ( int )ch ] = "M";
                        continue;

                    case 'Ɲ' /* U+19D	LATIN CAPITAL LETTER N WITH LEFT HOOK */:
                        charMappings[ ( int )ch ] = "N";
                        continue;

                    case 'ƞ' /* U+19E	LATIN SMALL LETTER N WITH LONG RIGHT LEG */:
                        charMappings[ ( int )ch ] = "n";
                        continue;

                    case 'Ɵ' /* U+19F	LATIN CAPITAL LETTER O WITH MIDDLE TILDE */:
                        charMappings[ ( int )ch ] = "O";
                        continue;

                    case 'Ƣ' /* U+1A2	LATIN CAPITAL LETTER OI */:
                        charMappings[ ( int )ch ] = "OI";
                        continue;

                    case 'ƣ' /* U+1A3	LATIN SMALL LETTER OI */:
                        charMappings[ ( int )ch ] = "oi";
                        continue;

                    case 'Ƥ' /* U+1A4	LATIN CAPITAL LETTER P WITH HOOK */:
                        charMappings[ ( int )ch ] = "P";
                        continue;

                    case 'ƥ' /* U+1A5	LATIN SMALL LETTER P WITH HOOK */:
                        charMappings[ ( int )ch ] = "p";
                        continue;

                    case 'Ʀ' /* U+1A6	LATIN LETTER YR */:
                        charMappings[ ( int )ch ] = "YR";
                        continue;

                    case 'Ƨ' /* U+1A7	LATIN CAPITAL LETTER TONE TWO */:
                        charMappings[ ( int )ch ] = "2";
                        continue;

                    case 'ƨ' /* U+1A8	LATIN SMALL LETTER TONE TWO */:
                        charMappings[ ( int )ch ] = "2";
                        continue;

                    case 'Ʃ' /* U+1A9	LATIN CAPITAL LETTER ESH */:
                        charMappings[ ( int )ch ] = "S";
                        continue;

                    case 'ƪ' /* U+1AA	LATIN LETTER REVERSED ESH LOOP */:
                        charMappings[ ( int )ch ] = "s";
                        continue;

                    case 'ƫ' /* U+1AB	LATIN SMALL LETTER T WITH PALATAL HOOK */:
                        charMappings[ ( int )ch ] = "t";
                        continue;

                    case 'Ƭ' /* U+1AC	LATIN CAPITAL LETTER T WITH HOOK */:
                        charMappings[ ( int )ch ] = "T";
                        continue;

                    case 'ƭ' /* U+1AD	LATIN SMALL LETTER T WITH HOOK */:
                        charMappings[ ( int )ch ] = "t";
                        continue;

                    case 'Ʈ' /* U+1AE	LATIN CAPITAL LETTER T WITH RETROFLEX HOOK */:
                        charMappings[ ( int )ch ] = "T";
                        continue;

                    case 'Ʊ' /* U+1B1	LATIN CAPITAL LETTER UPSILON */:
                        charMappings[ ( int )ch ] = "u";
                        continue;

                    case 'Ʋ' /* U+1B2	LATIN CAPITAL LETTER V WITH HOOK */:
                        charMappings[ ( int )ch ] = "V";
                        continue;

                    case 'Ƴ' /* U+1B3	LATIN CAPITAL LETTER Y WITH HOOK */:
                        charMappings[ ( int )ch ] = "Y";
                        continue;

                    case 'ƴ' /* U+1B4	LATIN SMALL LETTER Y WITH HOOK */:
                        charMappings[ ( int )ch ] = "y";
                        continue;

                    case 'Ƶ' /* U+1B5	LATIN CAPITAL LETTER Z WITH STROKE */:
                        charMappings[ ( int )ch ] = "Z";
                        continue;

                    case 'ƶ' /* U+1B6	LATIN SMALL LETTER Z WITH STROKE */:
                        charMappings[ ( int )ch ] = "z";
                        continue;

                    case 'Ʒ' /* U+1B7	LATIN CAPITAL LETTER EZH */:
                        charMappings[ ( int )ch ] = "Z";
                        continue;

                    case 'Ƹ' /* U+1B8	LATIN CAPITAL LETTER EZH REVERSED */:
                        charMappings[ ( int )ch ] = "Z";
                        continue;

                    case 'ƹ' /* U+1B9	LATIN SMALL LETTER EZH REVERSED */:
                        charMappings[ ( int )ch ] = "Z";
                        continue;

                    case 'ƺ' /* U+1BA	LATIN SMALL LETTER EZH WITH TAIL */:
                        charMappings[ ( int )ch ] = "z";
                        continue;

                    case 'ƻ' /* U+1BB	LATIN LETTER TWO WITH STROKE */:
                        charMappings[ ( int )ch ] = "2";
                        continue;

                    case 'Ƽ' /* U+1BC	LATIN CAPITAL LETTER TONE FIVE */:
                        charMappings[ ( int )ch ] = "5";
                        continue;

                    case 'ƽ' /* U+1BD	LATIN SMALL LETTER TONE FIVE */:
                        charMappings[ ( int )ch ] = "5";
                        continue;

                    case 'ƿ' /* U+1BF	LATIN LETTER WYNN */:
                        charMappings[ ( int )ch ] = "w";
                        continue;

                    case 'ǝ' /* U+1DD	LATIN SMALL LETTER TURNED E */:
                        charMappings[ ( int )ch ] = "e";
                        continue;

                    case 'Ǣ' /* U+1E2	LATIN CAPITAL LETTER AE WITH MACRON */:
                        charMappings[ ( int )ch ] = "AE";
                        continue;

                    case 'ǣ' /* U+1E3	LATIN SMALL LETTER AE WITH MACRON */:
                        charMappings[ ( int )ch ] = "ae";
                        continue;

                    case 'Ǥ' /* U+1E4	LATIN CAPITAL LETTER G WITH STROKE */:
                        charMappings[ ( int )ch ] = "G";
                        continue;

                    case 'ǥ' /* U+1E5	LATIN SMALL LETTER G WITH STROKE */:
                        charMappings[ ( int )ch ] = "g";
                        continue;

                    case 'Ǯ' /* U+1EE	LATIN CAPITAL LETTER EZH WITH CARON */:
                        charMappings[ ( int )ch ] = "Z";
                        continue;

                    case 'ǯ' /* U+1EF	LATIN SMALL LETTER EZH WITH CARON */:
                        charMappings[ ( int )ch ] = "Z";
                        continue;

                    case 'Ƕ' /* U+1F6	LATIN CAPITAL LETTER HWAIR */:
                        charMappings[ ( int )ch ] = "hv";
                        continue;

                    case 'Ƿ' /* U+1F7	LATIN CAPITAL LETTER WYNN */:
                        charMappings[ ( int )ch ] = "w";
                        continue;

                    case 'Ǽ' /* U+1FC	LATIN CAPITAL LETTER AE WITH ACUTE */:
                        charMappings[ ( int )ch ] = "AE";
                        continue;

                    case 'ǽ' /* U+1FD	LATIN SMALL LETTER AE WITH ACUTE */:
                        charMappings[ ( int )ch ] = "ae";
                        continue;

                    case 'Ǿ' /* U+1FE	LATIN CAPITAL LETTER O WITH STROKE AND ACUTE */:
                        charMappings[ ( int )ch ] = "O";
                        continue;

                    case 'ǿ' /* U+1FF	LATIN SMALL LETTER O WITH STROKE AND ACUTE */:
                        charMappings[ ( int )ch ] = "o";
                        continue;

                    case 'Ȝ' /* U+21C	LATIN CAPITAL LETTER YOGH */:
                        charMappings[ ( int )ch ] = "Z";
                        continue;

                    case 'ȝ' /* U+21D	LATIN SMALL LETTER YOGH */:
                        charMappings[ ( int )ch ] = "z";
                        continue;

                    case 'Ƞ' /* U+220	LATIN CAPITAL LETTER N WITH LONG RIGHT LEG */:
                        charMappings[ ( int )ch ] = "N";
                        continue;

                    case 'ȡ' /* U+221	LATIN SMALL LETTER D WITH CURL */:
                        charMappings[ ( int )ch ] = "d";
                        continue;

                    case 'Ȣ' /* U+222	LATIN CAPITAL LETTER OU */:
                        charMappings[ ( int )ch ] = "OU";
                        continue;

                    case 'ȣ' /* U+223	LATIN SMALL LETTER OU */:
                        charMappings[ ( int )ch ] = "ou";
                        continue;

                    case 'Ȥ' /* U+224	LATIN CAPITAL LETTER Z WITH HOOK */:
                        charMappings[ ( int )ch ] = "Z";
                        continue;

                    case 'ȥ' /* U+225	LATIN SMALL LETTER Z WITH HOOK */:
                        charMappings[ ( int )ch ] = "z";
                        continue;

                    case 'ȴ' /* U+234	LATIN SMALL LETTER L WITH CURL */:
                        charMappings[ ( int )ch ] = "l";
                        continue;

                    case 'ȵ' /* U+235	LATIN SMALL LETTER N WITH CURL */:
                        charMappings[ ( int )ch ] = "n";
                        continue;

                    case 'ȶ' /* U+236	LATIN SMALL LETTER T WITH CURL */:
                        charMappings[ ( int )ch ] = "t";
                        continue;

                    case 'ɐ' /* U+250	LATIN SMALL LETTER TURNED A */:
                        charMappings[ ( int )ch ] = "a";
                        continue;

                    case 'ɑ' /* U+251	LATIN SMALL LETTER ALPHA */:
                        charMappings[ ( int )ch ] = "a";
                        continue;

                    case 'ɒ' /* U+252	LATIN SMALL LETTER TURNED ALPHA */:
                        charMappings[ ( int )ch ] = "a";
                        continue;

                    case 'ɓ' /* U+253	LATIN SMALL LETTER B WITH HOOK */:
                        charMappings[ ( int )ch ] = "b";
                        continue;

                    case 'ɔ' /* U+254	LATIN SMALL LETTER OPEN O */:
                        charMappings[ ( int )ch ] = "o";
                        continue;

                    case 'ɕ' /* U+255	LATIN SMALL LETTER C WITH CURL */:
                        charMappings[ ( int )ch ] = "c";
                        continue;

                    case 'ɖ' /* U+256	LATIN SMALL LETTER D WITH TAIL */:
                        charMappings[ ( int )ch ] = "d";
                        continue;

                    case 'ɗ' /* U+257	LATIN SMALL LETTER D WITH HOOK */:
                        charMappings[ ( int )ch ] = "d";
                        continue;

                    case 'ɘ' /* U+258	LATIN SMALL LETTER REVERSED E */:
                        charMappings[ ( int )ch ] = "e";
                        continue;

                    case 'ə' /* U+259	LATIN SMALL LETTER SCHWA */:
                        charMappings[ ( int )ch ] = "e";
                        continue;

                    case 'ɚ' /* U+25A	LATIN SMALL LETTER SCHWA WITH HOOK */:
                        charMappings[ ( int )ch ] = "e";
                        continue;

                    case 'ɛ' /* U+25B	LATIN SMALL LETTER OPEN E */:
                        charMappings[ ( int )ch ] = "e";
                        continue;

                    case 'ɜ' /* U+25C	LATIN SMALL LETTER REVERSED OPEN E */:
                        charMappings[ ( int )ch ] = "e";
                        continue;

                    case 'ɝ' /* U+25D	LATIN SMALL LETTER REVERSED OPEN E WITH HOOK */:
                        charMappings[ ( int )ch ] = "e";
                        continue;

                    case 'ɞ' /* U+25E	LATIN SMALL LETTER CLOSED REVERSED OPEN E */:
                        charMappings[ ( int )ch ] = "e";
                        continue;

                    case 'ɟ' /* U+25F	LATIN SMALL LETTER DOTLESS J WITH STROKE */:
                        charMappings[ ( int )ch ] = "j";
                        continue;

                    case 'ɠ' /* U+260	LATIN SMALL LETTER G WITH HOOK */:
                        charMappings[ ( int )ch ] = "g";
                        continue;

                    case 'ɡ' /* U+261	LATIN SMALL LETTER SCRIPT G */:
                        charMappings[ ( int )ch ] = "g";
                        continue;

                    case 'ɢ' /* U+262	LATIN LETTER SMALL CAPITAL G */:
                        charMappings[ ( int )ch ] = "G";
                        continue;

                    case 'ɣ' /* U+263	LATIN SMALL LETTER GAMMA */:
                        charMappings[ ( int )ch ] = "g";
                        continue;

                    case 'ɤ' /* U+264	LATIN SMALL LETTER RAMS HORN */:
                        charMappings[ ( int )ch ] = "y";
                        continue;

                    case 'ɥ' /* U+265	LATIN SMALL LETTER TURNED H */:
                        charMappings[ ( int )ch ] = "h";
                        continue;

                    case 'ɦ' /* U+266	LATIN SMALL LETTER H WITH HOOK */:
                        charMappings[ ( int )ch ] = "h";
                        continue;

                    case 'ɧ' /* U+267	LATIN SMALL LETTER HENG WITH HOOK */:
                        charMappings[ ( int )ch ] = "h";
                        continue;

                    case 'ɨ' /* U+268	LATIN SMALL LETTER I WITH STROKE */:
                        charMappings[ ( int )ch ] = "i";
                        continue;

                    case 'ɩ' /* U+269	LATIN SMALL LETTER IOTA */:
                        charMappings[ ( int )ch ] = "i";
                        continue;

                    case 'ɪ' /* U+26A	LATIN LETTER SMALL CAPITAL I */:
                        charMappings[ ( int )ch ] = "I";
                        continue;

                    case 'ɫ' /* U+26B	LATIN SMALL LETTER L WITH MIDDLE TILDE */:
                        charMappings[ ( int )ch ] = "l";
                        continue;

                    case 'ɬ' /* U+26C	LATIN SMALL LETTER L WITH BELT */:
                        charMappings[ ( int )ch ] = "l";
                        continue;

                    case 'ɭ' /* U+26D	LATIN SMALL LETTER L WITH RETROFLEX HOOK */:
                        charMappings[ ( int )ch ] = "l";
                        continue;

                    case 'ɮ' /* U+26E	LATIN SMALL LETTER LEZH */:
                        charMappings[ ( int )ch ] = "lz";
                        continue;

                    case 'ɯ' /* U+26F	LATIN SMALL LETTER TURNED M */:
                        charMappings[ ( int )ch ] = "m";
                        continue;

                    case 'ɰ' /* U+270	LATIN SMALL LETTER TURNED M WITH LONG LEG */:
                        charMappings[ ( int )ch ] = "m";
                        continue;

                    case 'ɱ' /* U+271	LATIN SMALL LETTER M WITH HOOK */:
                        charMappings[ ( int )ch ] = "m";
                        continue;

                    case 'ɲ' /* U+272	LATIN SMALL LETTER N WITH LEFT HOOK */:
                        charMappings[ ( int )ch ] = "n";
                        continue;

                    case 'ɳ' /* U+273	LATIN SMALL LETTER N WITH RETROFLEX HOOK */:
                        charMappings[ ( int )ch ] = "n";
                        continue;

                    case 'ɴ' /* U+274	LATIN LETTER SMALL CAPITAL N */:
                        charMappings[ ( int )ch ] = "N";
                        continue;

                    case 'ɵ' /* U+275	LATIN SMALL LETTER BARRED O */:
                        charMappings[ ( int )ch ] = "o";
                        continue;

                    case 'ɶ' /* U+276	LATIN LETTER SMALL CAPITAL OE */:
                        charMappings[ ( int )ch ] = "OE";
                        continue;

                    case 'ɷ' /* U+277	LATIN SMALL LETTER CLOSED OMEGA */:
                        charMappings[ ( int )ch ] = "o";
                        continue;

                    case 'ɸ' /* U+278	LATIN SMALL LETTER PHI */:
                        charMappings[ ( int )ch ] = "ph";
                        continue;

                    case 'ɹ' /* U+279	LATIN SMALL LETTER TURNED R */:
                        charMappings[ ( int )ch ] = "r";
                        continue;

                    case 'ɺ' /* U+27A	LATIN SMALL LETTER TURNED R WITH LONG LEG */:
                        charMappings[ ( int )ch ] = "r";
                        continue;

                    case 'ɻ' /* U+27B	LATIN SMALL LETTER TURNED R WITH HOOK */:
                        charMappings[ ( int )ch ] = "r";
                        continue;

                    case 'ɼ' /* U+27C	LATIN SMALL LETTER R WITH LONG LEG */:
                        charMappings[ ( int )ch ] = "r";
                        continue;

                    case 'ɽ' /* U+27D	LATIN SMALL LETTER R WITH TAIL */:
                        charMappings[ ( int )ch ] = "r";
                        continue;

                    case 'ɾ' /* U+27E	LATIN SMALL LETTER R WITH FISHHOOK */:
                        charMappings[ ( int )ch ] = "r";
                        continue;

                    case 'ɿ' /* U+27F	LATIN SMALL LETTER REVERSED R WITH FISHHOOK */:
                        charMappings[ ( int )ch ] = "r";
                        continue;

                    case 'ʀ' /* U+280	LATIN LETTER SMALL CAPITAL R */:
                        charMappings[ ( int )ch ] = "R";
                        continue;

                    case 'ʁ' /* U+281	LATIN LETTER SMALL CAPITAL INVERTED R */:
                        charMappings[ ( int )ch ] = "r";
                        continue;

                    case 'ʂ' /* U+282	LATIN SMALL LETTER S WITH HOOK */:
                        charMappings[ ( int )ch ] = "s";
                        continue;

                    case 'ʃ' /* U+283	LATIN SMALL LETTER ESH */:
                        charMappings[ ( int )ch ] = "s";
                        continue;

                    case 'ʄ' /* U+284	LATIN SMALL LETTER DOTLESS J WITH STROKE AND HOOK */:
                        charMappings[ ( int )ch ] = "j";
                        continue;

                    case 'ʅ' /* U+285	LATIN SMALL LETTER SQUAT REVERSED ESH */:
                        charMappings[ ( int )ch ] = "s";
                        continue;

                    case 'ʆ' /* U+286	LATIN SMALL LETTER ESH WITH CURL */:
                        charMappings[ ( int )ch ] = "s";
                        continue;

                    case 'ʇ' /* U+287	LATIN SMALL LETTER TURNED T */:
                        charMappings[ ( int )ch ] = "t";
                        continue;

                    case 'ʈ' /* U+288	LATIN SMALL LETTER T WITH RETROFLEX HOOK */:
                        charMappings[ ( int )ch ] = "t";
                        continue;

                    case 'ʉ' /* U+289	LATIN SMALL LETTER U BAR */:
                        charMappings[ ( int )ch ] = "u";
                        continue;

                    case 'ʊ' /* U+28A	LATIN SMALL LETTER UPSILON */:
                        charMappings[ ( int )ch ] = "u";
                        continue;

                    case 'ʋ' /* U+28B	LATIN SMALL LETTER V WITH HOOK */:
                        charMappings[ ( int )ch ] = "u";
                        continue;

                    case 'ʌ' /* U+28C	LATIN SMALL LETTER TURNED V */:
                        charMappings[ ( int )ch ] = "v";
                        continue;

                    case 'ʍ' /* U+28D	LATIN SMALL LETTER TURNED W */:
                        charMappings[ ( int )ch ] = "w";
                        continue;

                    case 'ʎ' /* U+28E	LATIN SMALL LETTER TURNED Y */:
                        charMappings[ ( int )ch ] = "y";
                        continue;

                    case 'ʏ' /* U+28F	LATIN LETTER SMALL CAPITAL Y */:
                        charMappings[ ( int )ch ] = "Y";
                        continue;

                    case 'ʐ' /* U+290	LATIN SMALL LETTER Z WITH RETROFLEX HOOK */:
                        charMappings[ ( int )ch ] = "z";
                        continue;

                    case 'ʑ' /* U+291	LATIN SMALL LETTER Z WITH CURL */:
                        charMappings[ ( int )ch ] = "z";
                        continue;

                    case 'ʒ' /* U+292	LATIN SMALL LETTER EZH */:
                        charMappings[ ( int )ch ] = "z";
                        continue;

                    case 'ʓ' /* U+293	LATIN SMALL LETTER EZH WITH CURL */:
                        charMappings[ ( int )ch ] = "z";
                        continue;

                    case 'ʗ' /* U+297	LATIN LETTER STRETCHED C */:
                        charMappings[ ( int )ch ] = "C";
                        continue;

                    case 'ʘ' /* U+298	LATIN LETTER BILABIAL CLICK */:
                        // This replacement is two characters long, and its second character is
                        // itself outside plain Latin.
                        charMappings[ ( int )ch ] = "O˜";
                        continue;

                    case 'ʙ' /* U+299	LATIN LETTER SMALL CAPITAL B */:
                        charMappings[ ( int )ch ] = "B";
                        continue;

                    case 'ʚ' /* U+29A	LATIN SMALL LETTER CLOSED OPEN E */:
                        charMappings[ ( int )ch ] = "e";
                        continue;

                    case 'ʛ' /* U+29B	LATIN LETTER SMALL CAPITAL G WITH HOOK */:
                        charMappings[ ( int )ch ] = "G";
                        continue;

                    case 'ʜ' /* U+29C	LATIN LETTER SMALL CAPITAL H */:
                        charMappings[ ( int )ch ] = "H";
                        continue;

                    case 'ʝ' /* U+29D	LATIN SMALL LETTER J WITH CROSSED-TAIL */:
                        charMappings[ ( int )ch ] = "j";
                        continue;

                    case 'ʞ' /* U+29E	LATIN SMALL LETTER TURNED K */:
                        charMappings[ ( int )ch ] = "k";
                        continue;

                    case 'ʟ' /* U+29F	LATIN LETTER SMALL CAPITAL L */:
                        charMappings[ ( int )ch ] = "L";
                        continue;

                    case 'ʠ' /* U+2A0	LATIN SMALL LETTER Q WITH HOOK */:
                        charMappings[ ( int )ch ] = "q";
                        continue;

                    case 'ʣ' /* U+2A3	LATIN SMALL LETTER DZ DIGRAPH */:
                        charMappings[ ( int )ch ] = "dz";
                        continue;

                    case 'ʤ' /* U+2A4	LATIN SMALL LETTER DEZH DIGRAPH */:
                        charMappings[ ( int )ch ] = "dz";
                        continue;

                    case 'ʥ' /* U+2A5	LATIN SMALL LETTER DZ DIGRAPH WITH CURL */:
                        charMappings[ ( int )ch ] = "dz";
                        continue;

                    case 'ʦ' /* U+2A6	LATIN SMALL LETTER TS DIGRAPH */:
                        charMappings[ ( int )ch ] = "ts";
                        continue;

                    case 'ʧ' /* U+2A7	LATIN SMALL LETTER TESH DIGRAPH */:
                        charMappings[ ( int )ch ] = "ts";
                        continue;

                    case 'ʨ' /* U+2A8	LATIN SMALL LETTER TC DIGRAPH WITH CURL */:
                        charMappings[ ( int )ch ] = "tc";
                        continue;

                    case 'ʩ' /* U+2A9	LATIN SMALL LETTER FENG DIGRAPH */:
                        charMappings[ ( int )ch ] = "fn";
                        continue;

                    case 'ʪ' /* U+2AA	LATIN SMALL LETTER LS DIGRAPH */:
                        charMappings[ ( int )ch ] = "ls";
                        continue;

                    case 'ʫ' /* U+2AB	LATIN SMALL LETTER LZ DIGRAPH */:
                        charMappings[ ( int )ch ] = "lz";
                        continue;

                    case 'ʬ' /* U+2AC	LATIN LETTER BILABIAL PERCUSSIVE */:
                        charMappings[ ( int )ch ] = "w";
                        continue;

                    case 'ʭ' /* U+2AD	LATIN LETTER BIDENTAL PERCUSSIVE */:
                        charMappings[ ( int )ch ] = "t";
                        continue;

                    case 'ʮ' /* U+2AE	LATIN SMALL LETTER TURNED H WITH FISHHOOK */:
                        charMappings[ ( int )ch ] = "h";
                        continue;

                    case 'ʯ' /* U+2AF	LATIN SMALL LETTER TURNED H WITH FISHHOOK AND TAIL */:
                        charMappings[ ( int )ch ] = "h";
                        continue;

                    case 'ʱ' /* U+2B1	LATIN SMALL LETTER H WITH HOOK AND STROKE */:
                        charMappings[ ( int )ch ] = "h";
                        continue;

                    case 'ʴ' /* U+2B4	LATIN SMALL LETTER TURNED R WITH MIDDLE TILDE */:
                        charMappings[ ( int )ch ] = "r";
                        continue;

                    case 'ʵ' /* U+2B5	LATIN SMALL LETTER TURNED R WITH MIDDLE TILDE AND DOUBLE STROKE */:
                        charMappings[ ( int )ch ] = "r";
                        continue;

                    case 'ʶ' /* U+2B6	LATIN LETTER INVERTED SMALL CAPITAL R */:
                        charMappings[ ( int )ch ] = "R";
                        continue;

                    case 'ᴀ' /* U+1D00	LATIN LETTER SMALL CAPITAL A */:
                        charMappings[ ( int )ch ] = "A";
                        continue;

                    case 'ᴁ' /* U+1D01	LATIN LETTER SMALL CAPITAL AE */:
                        charMappings[ ( int )ch ] = "AE";
                        continue;

                    case 'ᴂ' /* U+1D02	LATIN SMALL LETTER TURNED AE */:
                        charMappings[ ( int )ch ] = "ae";
                        continue;

                    case 'ᴃ' /* U+1D03	LATIN LETTER SMALL CAPITAL BARRED B */:
                        charMappings[ ( int )ch ] = "B";
                        continue;

                    case 'ᴄ' /* U+1D04	LATIN LETTER SMALL CAPITAL C */:
                        charMappings[ ( int )ch ] = "C";
                        continue;

                    case 'ᴅ' /* U+1D05	LATIN LETTER SMALL CAPITAL D */:
                        charMappings[ ( int )ch ] = "D";
                        continue;

                    case 'ᴆ' /* U+1D06	LATIN LETTER SMALL CAPITAL ETH */:
                        charMappings[ ( int )ch ] = "TH";
                        continue;

                    case 'ᴇ' /* U+1D07	LATIN LETTER SMALL CAPITAL E */:
                        charMappings[ ( int )ch ] = "E";
                        continue;

                    case 'ᴈ' /* U+1D08	LATIN SMALL LETTER TURNED OPEN E */:
                        charMappings[ ( int )ch ] = "e";
                        continue;

                    case 'ᴉ' /* U+1D09	LATIN SMALL LETTER TURNED I */:
                        charMappings[ ( int )ch ] = "i";
                        continue;

                    case 'ᴊ' /* U+1D0A	LATIN LETTER SMALL CAPITAL J */:
                        charMappings[ ( int )ch ] = "J";
                        continue;

                    case 'ᴋ' /* U+1D0B	LATIN LETTER SMALL CAPITAL K */:
                        charMappings[ ( int )ch ] = "K";
                        continue;

                    case 'ᴌ' /* U+1D0C	LATIN LETTER SMALL CAPITAL L WITH STROKE */:
                        charMappings[ ( int )ch ] = "L";
                        continue;

                    case 'ᴍ' /* U+1D0D	LATIN LETTER SMALL CAPITAL M */:
                        charMappings[ ( int )ch ] = "M";
                        continue;

                    case 'ᴎ' /* U+1D0E	LATIN LETTER SMALL CAPITAL N */:
                        charMappings[ ( int )ch ] = "N";
                        continue;

                    case 'ᴏ' /* U+1D0F	LATIN LETTER SMALL CAPITAL O */:
                        charMappings[ ( int )ch ] = "O";
                        continue;

                    case 'ᴐ' /* U+1D10	LATIN LETTER SMALL CAPITAL OPEN O */:
                        charMappings[ ( int )ch ] = "O";
                        continue;

                    case 'ᴑ' /* U+1D11	LATIN SMALL LETTER SIDEWAYS O */:
                        charMappings[ ( int )ch ] = "o";
                        continue;

                    case 'ᴒ' /* U+1D12	LATIN SMALL LETTER SIDEWAYS OPEN O */:
                        charMappings[ ( int )ch ] = "o";
                        continue;

                    case 'ᴓ' /* U+1D13	LATIN SMALL LETTER SIDEWAYS O WITH STROKE */:
                        charMappings[ ( int )ch ] = "o";
                        continue;

                    case 'ᴔ' /* U+1D14	LATIN SMALL LETTER TURNED OE */:
                        charMappings[ ( int )ch ] = "oe";
                        continue;

                    case 'ᴕ' /* U+1D15	LATIN LETTER SMALL CAPITAL OU */:
                        charMappings[ ( int )ch ] = "ou";
                        continue;

                    case 'ᴖ' /* U+1D16	LATIN SMALL LETTER TOP HALF O */:
                        charMappings[ ( int )ch ] = "o";
                        continue;

                    case 'ᴗ' /* U+1D17	LATIN SMALL LETTER BOTTOM HALF O */:
                        charMappings[ ( int )ch ] = "o";
                        continue;

                    case 'ᴘ' /* U+1D18	LATIN LETTER SMALL CAPITAL P */:
                        charMappings[ ( int )ch ] = "P";
                        continue;

                    case 'ᴙ' /* U+1D19	LATIN LETTER SMALL CAPITAL REVERSED R */:
                        charMappings[ ( int )ch ] = "R";
                        continue;

                    case 'ᴚ' /* U+1D1A	LATIN LETTER SMALL CAPITAL TURNED R */:
                        charMappings[ ( int )ch ] = "R";
                        continue;

                    case 'ᴛ' /* U+1D1B	LATIN LETTER SMALL CAPITAL T */:
                        charMappings[ ( int )ch ] = "T";
                        continue;

                    case 'ᴜ' /* U+1D1C	LATIN LETTER SMALL CAPITAL U */:
                        charMappings[ ( int )ch ] = "U";
                        continue;

                    case 'ᴝ' /* U+1D1D	LATIN SMALL LETTER SIDEWAYS U */:
                        charMappings[ ( int )ch ] = "u";
                        continue;

                    case 'ᴞ' /* U+1D1E	LATIN SMALL LETTER SIDEWAYS DIAERESIZED U */:
                        charMappings[ ( int )ch ] = "u";
                        continue;

                    case 'ᴟ' /* U+1D1F	LATIN SMALL LETTER SIDEWAYS TURNED M */:
                        charMappings[ ( int )ch ] = "m";
                        continue;

                    case 'ᴠ' /* U+1D20	LATIN LETTER SMALL CAPITAL V */:
                        charMappings[ ( int )ch ] = "V";
                        continue;

                    case 'ᴡ' /* U+1D21	LATIN LETTER SMALL CAPITAL W */:
                        charMappings[ ( int )ch ] = "W";
                        continue;

                    case 'ᴢ' /* U+1D22	LATIN LETTER SMALL CAPITAL Z */:
                        charMappings[ ( int )ch ] = "Z";
                        continue;

                    case 'ᴣ' /* U+1D23	LATIN LETTER SMALL CAPITAL EZH */:
                        charMappings[ ( int )ch ] = "EZH";
                        continue;

                    case 'ᴥ' /* U+1D25	LATIN LETTER AIN */:
                        charMappings[ ( int )ch ] = "L";
                        continue;

                    case 'ᴭ' /* U+1D2D	LATIN CAPITAL LETTER SMALL CAPITAL AE */:
                        charMappings[ ( int )ch ] = "AE";
                        continue;

                    case 'ᴲ' /* U+1D32	LATIN CAPITAL LETTER SMALL CAPITAL REVERSED E */:
                        charMappings[ ( int )ch ] = "E";
                        continue;

                    case 'ᴽ' /* U+1D3D	LATIN CAPITAL LETTER SMALL CAPITAL OU */:
                        charMappings[ ( int )ch ] = "OU";
                        continue;

                    case 'ᵄ' /* U+1D44	LATIN SMALL LETTER TURNED ALPHA */:
                        charMappings[ ( int )ch ] = "a";
                        continue;

                    case 'ᵆ' /* U+1D46	LATIN SMALL LETTER TURNED AE */:
                        charMappings[ ( int )ch ] = "ae";
                        continue;

                    case 'ᵊ' /* U+1D4A	LATIN SMALL LETTER TURNED SCHWA */:
                        charMappings[ ( int )ch ] = "e";
                        continue;

                    case 'ᵋ' /* U+1D4B	LATIN SMALL LETTER OPEN E */:
                        charMappings[ ( int )ch ] = "e";
                        continue;

                    case 'ᵌ' /* U+1D4C	LATIN SMALL LETTER TURNED OPEN E */:
                        charMappings[ ( int )ch ] = "e";
                        continue;

                    case 'ᵑ' /* U+1D51	LATIN SMALL LETTER ENG WITH HOOK */:
                        charMappings[ ( int )ch ] = "g";
                        continue;

                    case 'ᵓ' /* U+1D53	LATIN SMALL LETTER SIDEWAYS OPEN O */:
                        charMappings[ ( int )ch ] = "o";
                        continue;

                    case 'ᵔ' /* U+1D54	LATIN SMALL LETTER SIDEWAYS O */:
                        charMappings[ ( int )ch ] = "o";
                        continue;

                    case 'ᵕ' /* U+1D55	LATIN SMALL LETTER SIDEWAYS O WITH STROKE */:
                        charMappings[ ( int )ch ] = "o";
                        continue;

                    case 'ᵙ' /* U+1D59	LATIN SMALL LETTER SIDEWAYS U WITH STROKE */:
                        charMappings[ ( int )ch ] = "u";
                        continue;

                    case 'ᵚ' /* U+1D5A	LATIN SMALL LETTER SIDEWAYS TURNED M */:
                        charMappings[ ( int )ch ] = "m";
                        continue;

                    case 'ᵫ' /* U+1D6B	LATIN SMALL LETTER UE */:
                        charMappings[ ( int )ch ] = "ue";
                        continue;

                    case 'Ⅎ' /* U+2132	TURNED CAPITAL F */:
                        charMappings[ ( int )ch ] = "F";
                        continue;
                }

                //
                //  normalize remaining rich characters
                //
                string s = ch.ToString().Normalize( NormalizationForm.FormKD );

                // Clear the builder so that output from the previous character does not leak into
                // this one.
                sb.Length = 0;

                foreach ( char c in s )
                {
                    // Word breaks, and the fraction slash that FormKD produces inside vulgar
                    // fractions, both become a space. For example, '½' decomposes to "1⁄2", which
                    // becomes "1 2" here, provided the digits are neither noise nor word breaks.
                    if ( TextParser.IsWordBreak( c ) || c == 8260 /* U+2044 FRACTION SLASH */ )
                    {
                        sb.Append( ' ' );
                    }
                    else if ( !TextParser.IsNoise( c ) )
                    {
                        // Characters that are neither word breaks nor noise are kept. Noise
                        // characters produced by the decomposition are dropped at this point.
                        sb.Append( c );
                    }
                }

                // Trim, then collapse runs of two or more spaces into one. This ensures a
                // replacement never starts or ends with a space and never holds a double space,
                // which is the same shape IsNormalized accepts.
                s = System.Text.RegularExpressions.Regex.Replace( sb.ToString().Trim(), "  +", " " );

                //
                //  extend single code point to multiple-character string
                //
                if ( s.Length > 0 && ( s.Length > 1 || s[ 0 ] != ch ) )
                {
                    // A slot is filled only when the result is non-empty and differs from the
                    // character itself. A character whose decomposition reduces to nothing, or to
                    // itself, keeps a null slot and is passed through unchanged.
                    charMappings[ ( int )ch ] = s;
                }
            }
        }

        //
        //  Returns true if string is normalized, that is, characters that are upper case or word breaks are not expanded
        //  (e.g., "AE", "LJ", " ", but not "(", "\u2000"), matching double spaces are not present, and the string does not begin
        //  or end with a space. For Example:
        //
        //  IsNormalized(" ")           = false
        //  IsNormalized(" ABC ")       = false
        //  IsNormalized("AB")          = true
        //  IsNormalized("ABC 123")     = true
        //  IsNormalized("A1B2C3 4")    = true
        //  IsNormalized("(")           = false
        //  IsNormalized("\u2000")      = false
        //  IsNormalized("A BC \u2000") = false
        //
        internal static bool IsNormalized( string text )
        {
            // This flag starts as true so that a space in the first position is rejected, just
            // like a second space directly after another.
            bool foundSpace = true;
            // For empty text this is -1 and the loop body never runs, so "" counts as normalized.
            // A null argument fails at this line.
            int lastCharIndex = text.Length - 1;

            for ( int i = 0; i < text.Length; i++ )
            {
                char ch = text[ i ];

                // Noise would be removed or replaced by GetNextChar, so any text containing noise
                // is not in folded form.
                if ( TextParser.IsNoise( ch ) )
                {
                    return false;
                }

                if ( ch == ' ' )
                {
                    // A space is rejected when it follows another space, opens the text, or ends
                    // it.
                    if ( foundSpace || i == lastCharIndex )
                    {
                        return false;
                    }

                    foundSpace = true;
                }
                else
                {
                    // Any character with a mapping would be expanded by the parser, and any word
                    // break would be turned into a space. Either one means the text is not already
                    // folded.
                    if ( charMappings[ ( int )ch ] != null || TextParser.IsWordBreak( ch ) )
                    {
                        return false;
                    }

                    foundSpace = false;
                }
            }

            return true;
        }

        //
        //  Process state variables
        //  
        private int pos;                // current position within text
        private string text;            // text being normalized

        /// <summary>
        /// Set when one or more word breaks have been skipped. Any run of them produces at most one
        /// space, and only in front of the next kept character.
        /// </summary>
        private bool lastWasWordBreak;  // last character was a word break (in which case a space will be generated if we find a character)

        /// <summary>
        /// Index of the next character to return from mappedString. Walking a mapping starts at 1,
        /// because index 0 is returned immediately.
        /// </summary>
        private int mappedPos;          // position within mapped (original-character match) string
        /// <summary>
        /// When this is non-null, the calls that follow drain it before any more input is read.
        /// </summary>
        private string mappedString;    // current mapped string (non-null if we're walking the mapped string)
        
        /// <summary>
        /// This flag is what keeps leading word breaks from producing a space. Trailing word breaks
        /// never produce one either, because end of text returns before a pending space is emitted.
        /// </summary>
        private bool foundChar;         // found a character yet (to determine whether leading word breaks generate spaces)


        //
        //  Constructor
        //
        public ParseState(string text)
        {
            // A null input is treated as empty, so the first call returns '\0'.
            this.text = text ?? "";
            pos = 0;
            lastWasWordBreak = false;
            mappedPos = 0;
            mappedString = null;
            foundChar = false;
        }

        //
        //  Gets the next normalized character, including spaces; '\0' indicates end of text
        //
        public char GetNextChar()
        {
            //
            //  First, if we're in the middle of walking a mapped string then return next character
            //
            if( mappedString != null )
            {
                // Continue an expansion already in progress, for example the second 's' of "ss"
                // from 'ß'. The slot is cleared only once it has been exhausted, and then input
                // reading resumes.
                if( mappedPos!=mappedString.Length )
                    return mappedString[ mappedPos++ ];

                mappedString = null;                
            }

            //
            //  Now find a character in current text
            //
            char ch;

            while( true)
            {
                // End of text returns '\0' while a pending word-break space is still unemitted, so
                // trailing breaks are dropped. A NUL character inside the text also comes back as
                // '\0', which is why Position exists to tell the two apart.
                if( pos == text.Length)
                    return '\0';

                ch = text[ pos++ ];

                //
                //  Remember if last character we found was a word break, as this will lead to a space being emitted should we find another
                //  character
                //
                if( TextParser.IsWordBreak(ch))
                {
                    // Consecutive word breaks only set the flag again, so a run such as "a,,  b"
                    // yields a single space.
                    lastWasWordBreak = true;
                }
                else
                {
                    //
                    //  If we found a noise character, check if this character has any mapping; if yes return that, otherwise keep
                    //  looking for the next character
                    //
                    if( TextParser.IsNoise( ch ) )
                    {
                        // A noise character that has a mapping is emitted through that mapping.
                        // This path does not touch lastWasWordBreak or foundChar, so a pending
                        // space stays pending until a non-noise character is found. Noise without
                        // a mapping is simply skipped.
                        mappedString = charMappings[ ch ];
                        if( mappedString != null )
                        {
                            //
                            //  We found a noise character with a mapping, set up mapped string
                            //
                            mappedPos = 1;
                            return mappedString[ 0 ];
                        }
                    }
                    else
                    {
                        //
                        //  We found a character we're done with, break out of loop
                        //   
                        break;
                    }
                }
            } 

            //
            //  Next, if last character was a word break and we already found a character, then we need to emit a space before we emit
            //  this character, so we step back to the character and pretend we last saw a space
            //
            if( lastWasWordBreak && foundChar)
            {
                // Step back so that the next call rereads this same character. Clearing the flag
                // ensures the reread does not emit the space a second time. For example, "a b"
                // yields 'a', ' ', 'b'.
                pos--;
                lastWasWordBreak = false;
                return ' ';
            }

            //
            //  Now we have found the character to emit; check mapping (if any) while updating state variables
            //
            lastWasWordBreak = false;
            // From here on, word breaks count as separators between characters rather than as
            // leading breaks.
            foundChar = true;

            // A mapping may be longer than one character, such as "AE" for 'Æ'. The first
            // character is returned now and the rest come out on the following calls.
            mappedString = charMappings[ ch ];
            if( mappedString != null )
            {
                mappedPos = 1;
                return mappedString[ 0 ];
            }

            return ch;
        }

        //
        //  Gets the next normalized character, uppercase; '\0' indicates end of text
        //
        public char GetNextCharUpper()
        {    
            // Each character of a mapping is upper-cased separately, so 'ß' comes out as 'S', 'S'.
            // The end marker '\0' is unchanged by upper-casing.
            return char.ToUpperInvariant(GetNextChar());
        }

        //
        //  Gets the current position within the string, to check whether end of text was reached
        //
        public int Position
        {
            // Because '\0' is also what a NUL in the input produces, callers can compare this
            // value to the text length to confirm that the end of the text was actually reached.
            get
            {
                return pos;
            }
        }
    }
}
