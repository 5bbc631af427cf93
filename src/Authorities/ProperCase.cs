using System;
using System.Collections.Generic;
using System.IO;
using System.Text;

using Augmentation.Shared.Utility;

namespace Augmentation.Authorities
{
    /// <summary>
    /// Turns free text into proper case one word at a time, using a word list for exact or template
    /// casings and a fixed prefix table. All output goes into one shared buffer per instance, so
    /// calls to ProperCaseText on the same instance must not overlap.
    /// </summary>
    public class ProperCase : IDisposable
    {
        /// <summary>
        /// This buffer holds the progressively built output text.  It is a field in this class
        /// so that it may also provide its memory to future calls out.
        /// </summary>
        private TextBuffer buffer;

        // Holds the casing rules to apply to available words.
        // The 'key' is the word to find. The 'bool' is a flag indicating whether the 'key' should be used
        // as the exact casing - if that was true.. or treated as a template and the entire word should be
        // ToUpperInvariant'ed
        private Dictionary<string, KeyValuePair<string, bool>> casingDictionary;

        // When text is found with mixed case (upper and lower) like McDonalds or van Camp, this flag
        // indicates whether we should leave that text alone and not do any casing changes.  By default
        // the library will 'fix' this type of text.
        private bool doNotChangeVariedCaseStrings;

        // Holds list of known prefixes such as McDonald and D'Angelo so we can correct casing
        private Dictionary<string, string> prefixDictionary;

        #region Constructor(s)... to create an instance for this class
        /// <summary>
        /// Uses the stock, built in 'ProperCasedWords' to initialize all internal variables and data.
        /// </summary>
        public ProperCase()
        {
            buffer = new TextBuffer();
            MemoryStream stream = new MemoryStream(Properties.Resources.ProperCasedWords_en);
            InitializeFromStream(stream);
        }

        /// <summary>
        /// Loads the specified properties file and uses its information to initialize all internal
        /// variables and data.
        /// </summary>
        /// <param name="fileName">The path of the properties file to open</param>
        public ProperCase(string fileName)
        {
            buffer = new TextBuffer();
            // File.OpenRead throws if the file is missing or cannot be read. The stream is closed
            // in InitializeFromStream.
            Stream stream = File.OpenRead(fileName);
            InitializeFromStream(stream);
        }
        #endregion

        #region Public Properties
        /// <summary>
        /// When text is found with mixed case (upper and lower) like McDonalds or van Camp, this flag
        /// indicates whether we should leave that text alone and not do any casing changes.  By default
        /// the library will 'fix' this type of text.
        /// </summary>
        public bool DoNotChangeVariedCaseStrings
        {
            get { return this.doNotChangeVariedCaseStrings; }
            set { this.doNotChangeVariedCaseStrings = value; }
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Cleanup objects created by this instance.
        /// </summary>
        public void Dispose()
        {
            // After Dispose the instance cannot be used, because ProperCaseText and the lookups
            // dereference these fields and will throw NullReferenceException.
            casingDictionary = null;
            prefixDictionary = null;
            buffer = null;
        }

        /// <summary>
        /// Determines if any proper case settings have been configured to specifically handle the given text.  If
        /// so, the the specific casing is returned based upon whether or not the matching configuration was set as
        /// a 'template' or whether the exact configuration should be used.
        /// </summary>
        /// <param name="word">The text to compare against custom casing settings.</param>
        /// <returns>If a specific replacement is to be used for the given text, that replacement is returned,
        /// otherwise NULL is returned.</returns>
        private string CheckForCasingOverride(string word)
        {
            KeyValuePair<string, bool> kvp;

            // see if there is a specific replacement for this word or text
            bool found = casingDictionary.TryGetValue(word, out kvp);
            if (found)
            {
                // check to see if we are to override the entire text with this replacement
                if (kvp.Value)
                {
                    // return the listed text.  It is the exact casing to use...
                    return kvp.Key;
                }
                else
                {
                    // return replacement text as a template.. in other words we need to
                    // correct the single setence 'template' to the given 'case' as defined
                    // in the text.
                    return kvp.Key;
                }
            }
            return null;
        }
        #endregion

        #region Private Methods
        /// <summary>
        /// Initializes a new instance of this object.
        /// </summary>
        /// <param name="stream">A stream to load known proper cased words from.  Each line holds a word and,
        /// separated by a tab, a flag telling whether the word is used exactly as written.</param>
        private void InitializeFromStream( Stream stream )
        {
            // Lookups ignore case, so two entries that differ only in case make Add below throw
            // ArgumentException.
            casingDictionary = new Dictionary<string, KeyValuePair<string, bool>>(StringComparer.InvariantCultureIgnoreCase);

            // Disposing the reader also closes the stream passed in by the constructors.
            using (StreamReader inputStreamReader = new StreamReader(stream, Encoding.UTF8))
            {
                string line;
                while ((line = inputStreamReader.ReadLine()) != null)
                {
                    line = line.Trim();
                    // Blank lines and lines starting with "//" or ";" are comments in the word
                    // list.
                    if (line.Length == 0 || line.StartsWith("//") || line.StartsWith(";"))
                        continue;

                    // Every data line needs a tab and then "true" or "false" in any case. A line
                    // with no tab throws IndexOutOfRangeException, and any other flag text makes
                    // bool.Parse throw FormatException.
                    string[] kvp = line.Split('\t');

                    string key = kvp[0];
                    bool value = bool.Parse(kvp[1]);
                    
                    // The key is stored as written in the file, so a template entry returns the
                    // file's casing for a word matched in any case.
                    casingDictionary.Add(key, new KeyValuePair<string, bool>(key, value));
                }
            }

            LoadPrefixDictionary();
        }

        /// <summary>
        /// Determines if given text contains both uppercase and lower case characters.
        /// </summary>
        /// <param name="text">The text to be analyzed.</param>
        /// <returns>True if the text has mixed casings, false otherwise.</returns>
        private bool IsMixedCase(string text)
        {
            // Only letters are counted. Digits and punctuation never make text mixed, so "O'NEIL"
            // is not mixed but "O'Neil" is.
            int lower = 0;
            int upper = 0;

            // loop through each character and determine whether it is lowercase or uppercase
            foreach (char c in text)
            {
                // if it's an uppercase character increment the upper case counter
                if (char.IsUpper(c))
                {
                    upper++;
                }
                else if (char.IsLower(c))
                {
                    // the character is lower case, increment the lower case counter
                    lower++;
                }

                // we have detected mixed cases, return true
                if (lower > 0 && upper > 0)
                {
                    return true;
                }
            }
            return false;
        }

        /// <summary>
        /// initialize the prefix dictionary used when casting words that contain prefixes
        /// </summary>
        private void LoadPrefixDictionary()
        {
            // Ordinal, case-insensitive matching, so "MC", "Mc" and "mc" all map to "Mc".
            prefixDictionary = new Dictionary<string, string>(5, StringComparer.OrdinalIgnoreCase);
            prefixDictionary.Add("mc", "Mc");
            prefixDictionary.Add("mac", "Mac");
            prefixDictionary.Add("o'", "O'");
            prefixDictionary.Add("d'", "D'");
            prefixDictionary.Add("l'", "L'");
        }

        /// <summary>
        /// Given the specified string, this method will attempt to correct the casing of each 'word'
        /// and return the converted text as a string.
        /// </summary>
        /// <param name="text">The text to recase</param>
        /// <param name="casingType">The casing style to use when converting the text</param>
        /// <returns>A string containing the reformatted text</returns>
        public string ProperCaseText(string text, CasingType casingType)
        {
            // Null and empty input both give an empty string, without touching the buffer.
            if (string.IsNullOrEmpty(text))
                return string.Empty;

            // clear out the buffer of any previous operations
            buffer.Clear();

            // holds each 'word' that is detected
            string word = null;

            // these values track the current and end indexes during the parsing of the text
            int start = 0;
            int end = 0;

            int lastValidCharIndex = text.Length - 1;
            bool isLastCharIndex = false;
            bool isNoise = false;

            // parse the input text
            for (int index = 0; index != text.Length; index++)
            {
                char c = text[index];
                if (index == lastValidCharIndex)
                {
                    isLastCharIndex = true;
                }

                // The apostrophe is kept inside words even if TextParser counts it as noise or a
                // break, so O'Neil, D'Angelo and L'Oreal reach the prefix check in ProperCaseWord
                // whole.
                bool isNoiseOrWordBreak = (TextParser.IsNoise(c) || TextParser.IsWordBreak(c)) && c != '\'';

                // if this character is not noise, save its location as the end of the word
                if (!isNoiseOrWordBreak)
                {
                    // at the end of the loop, this character (+ 1) will be the last valid character in the text
                    end = index + 1;
                }

                if (isNoiseOrWordBreak || isLastCharIndex)
                {
                    // && binds tighter than ||. The first half handles a break at the start of a
                    // word, meaning an empty word, so the character is emitted alone. The second
                    // half handles a last character that directly follows a break, like the 'b' in
                    // "a b", which is emitted upper cased as a one-letter word.
                    if (isLastCharIndex == false && index == start || isLastCharIndex && isNoise == false)
                    {
                        // if this character is a space or control character, append it as is to the output buffer
                        if (char.IsWhiteSpace(c))
                        {
                            buffer.Append(c);
                        }
                        else
                        {
                            // since the character isn't a space or control character, append it as upper case
                            char I = char.ToUpperInvariant(c);
                            buffer.Append(I);
                        }
                        // Moves start past the character just emitted, so the next word begins
                        // after it.
                        start++;
                    }
                    else
                    {
                        isNoise = false;

                        // determine the contents of the 'word' based on the start and end values.
                        word = text.Substring(start, end - start);

                        // update the start
                        start = index + 1;

                        // properly cases the given word using the authority
                        if (ProperCaseWord(word, casingType) && word.Length > 0)
                        {
                            // ensure we update the casing by only replacing the first character of the existing buffered text.
                            // this ensures that things like McDonalds find their way into the output buffer as
                            // Mcdonalds and then become McDonalds as we force the first character of the word to
                            // be uppercased.
                            buffer.Append(char.ToUpperInvariant(word[0]));

                            // convert all remaining characters
                            for (int characterIndex = 1; characterIndex < word.Length; characterIndex++)
                            {
                                buffer.Append(char.ToLowerInvariant(word[characterIndex]));
                            }
                        }

                        // On the last character with no break after it, nothing more is appended.
                        // A break at the very end is still copied through here.
                        if (isNoiseOrWordBreak)
                        {
                            // append the original character to the buffer
                            buffer.Append(c);
                        }
                    }
                }
                else
                    isNoise = true;
            }

            return buffer.Text;
        }

        /// <summary>
        /// Determines the 'proper case' for the given word and updates the internal buffer based upone
        /// that new case.
        /// </summary>
        /// <param name="word">The input word to turn into proper case.</param>
        /// <param name="casingType">The casing requirement to conform the result to.</param>
        /// <returns>True if the given word needs case correction, false otherwise</returns>
        private bool ProperCaseWord(string word, CasingType casingType)
        {
            // see if the given word has an overriding proper case instruction.  If so, apply that
            // instruction to the word exactly as given.
            // It appears possible that certain custom casings could appear within a string such as WebSTER.  The length
            // of the custom case processing will be the same as the input text length.  This assumes that the entire
            // input text is overriden.  Replacing only a part of text like McD leaves room for WebSTER to be missed
            // with the current logic in place since WebSTER's length is longer than the McD text and only that text
            // is overridden while the rest is unchanged.
            string s = CheckForCasingOverride(word);
            // The override is used only when it has the same length as the word, so the buffer
            // gets exactly one replacement for the whole word.
            if (s != null && s.Length == word.Length)
            {
                buffer.Append(s);
                return false;
            }

            // Mixed-case words are kept exactly as given only when DoNotChangeVariedCaseStrings is
            // set. Otherwise they fall through to normal casing.
            if (doNotChangeVariedCaseStrings && IsMixedCase(word))
            {
                buffer.Append(word);
                return false;
            }

            // process the given word
            if (char.IsDigit(word[0]))
            {
                // if the first letter is a number, lowercase or number the word
                buffer.Append(word.ToLowerInvariant());
                return false;
            }
            else if (word.Length == 1)
            {
                // uppercase the word - it's just one letter - likely a first name/last name initial
                buffer.Append(word.ToUpperInvariant());
                return false;
            }
            else if (word.Length > 4)
            {
                string prefix;
                string prefixKey;

                // first check the first two characters to see if they're in the prefix dictionary
                prefixKey = word.Substring(0, 2);
                // The two-character prefixes are tried first, so "mc", "o'", "d'" and "l'" win
                // over "mac". For example, "mcdonald" gives "Mc" + "D" + "onald", and "macleod"
                // gives "Mac" + "L" + "eod".
                if (prefixDictionary.TryGetValue(prefixKey, out prefix) == false)
                {
                    // second check the first three characters
                    prefixKey = word.Substring(0, 3);
                    prefixDictionary.TryGetValue(prefixKey, out prefix);
                }

                // we found a prefix, so now we'll change it to the specific casing for that prefix.
                if (prefix != null)
                {
                    buffer.Append(prefix);
                    buffer.Append(char.ToUpperInvariant(word[prefix.Length]));
                    buffer.Append(word.Substring(prefix.Length + 1).ToLowerInvariant());
                    return false;
                }
            }

            // True tells the caller to write the word as first letter upper and the rest lower,
            // for example "SMITH" becomes "Smith".
            return true;
        }
        #endregion
    }
}
