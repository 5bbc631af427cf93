using System;
using System.Collections.Generic;
using System.Globalization;
using System.IO;
using System.Text.RegularExpressions;
using Augmentation.Shared.Utility;

namespace Augmentation.Authorities.DateAuthority
{
    /// <summary>
    /// Reads dates from text by trying ISO, then day/month/year with separators, then compact forms
    /// like 22Oct2015, then word-by-word terms from the date authority.
    /// </summary>
    public class DateParser
    {
        #region Fields
        /// <summary>
        /// A regular expression to match a day and a month separated by a space.
        /// </summary>
        private static readonly Regex cultureRegexDayMonth = new Regex("^[0-9]{1,2} [0-9]{1,2}$", RegexOptions.Compiled);

        /// <summary>
        /// A regular expression to match a day, a month and a year separated by spaces.
        /// </summary>
        private static readonly Regex cultureRegexFull = new Regex("^[0-9]{1,2} [0-9]{1,2} [0-9]{2,4}$", RegexOptions.Compiled);

        /// <summary>
        /// The maximum suggested year.
        /// </summary>
        public static readonly short MaxSuggestedYear = (short)(DateTime.Now.Year + 50);

        /// <summary>
        /// Keys are date terms from every culture in the authority, merged under
        /// GlobalStringComparer.
        /// </summary>
        private Dictionary<string, DateNode> dictionary;

        private const sbyte monthsInYear = 12;
        #endregion

        #region Constructor(s)
        /// <summary>
        /// Default constructor.
        /// Uses the embedded date resource to create the date parser.
        /// </summary>
        public DateParser()
        {
            MemoryStream stream = new MemoryStream(Augmentation.Properties.Resources.DateAuthority);
            this.InitializeFromStream(stream);
        }
        #endregion

        /// <summary>
        /// Parses a date part and adds its constituent part node, if valid, to the passed in date object.
        /// </summary>
        /// <param name="text">The date part text to be parsed as a date object.</param>
        /// <param name="date">The passed in date object.</param>
        /// <param name="swap">A flag to save off if the date has had its day and month swapped.</param>
        /// <returns>True if a valid date part was added, false otherwise.</returns>
        private bool AddDatePart(string text, ref Date date, ref bool swap)
        {
            DateNode node = this.FindNode(text);

            if (node != null)
            {
                if (date.Year == Date.UnknownYear)
                {
                    // While the year is unknown, a term that can be a day is taken as a day. A
                    // term that is both a day and a month counts as a day only if it is numeric,
                    // so "5" becomes a day and a worded month name becomes a month.
                    if (node.DayOfMonth != null && (node.MonthOfYear == null || int.TryParse(text, out _)) && date.Day == 0)
                    {
                        date.Day = node.DayOfMonth.Value;
                        return true;
                    }
                    else if (node.MonthOfYear != null && date.Month == 0)
                    {
                        date.Month = node.MonthOfYear.Value;
                        return true;
                    }
                }
                else
                {
                    // Once the year is known, the month is filled before the day.
                    if (node.MonthOfYear != null && date.Month == 0)
                    {
                        date.Month = node.MonthOfYear.Value;
                        return true;
                    }
                    else if (node.DayOfMonth != null && date.Day == 0)
                    {
                        date.Day = node.DayOfMonth.Value;
                        return true;
                    }
                }

                // A second day-like term while the month is empty moves the earlier day into the
                // month if it fits there. For example, "3" then "25" becomes month 3, day 25, with
                // swap set.
                if (node.DayOfMonth != null && date.Day != 0 && date.Month == 0)
                {
                    if (Date.IsValidMonth(date.Day))
                    {
                        swap = true;
                        date.Month = date.Day;
                        date.Day = node.DayOfMonth.Value;
                        return true;
                    }
                }
            }

            if (date.Year == Date.UnknownYear)
            {
                short year = this.ParseYearInvariant(text);

                if (year != Date.UnknownYear)
                {
                    date.Year = year;
                    return true;
                }
                else if (text.Length == 2)
                {
                    // Two-digit years are expanded only when Date.MaxYear is not after the current
                    // year. For example, if MaxYear were 2025, "30" would become 2030, which is
                    // above 2025, so it becomes 1930.
                    if (Date.MaxYear <= DateTime.Now.Year)
                    {
                        if (short.TryParse(text, out year))
                        {
                            // year has only 2 digits
                            // combine the century of the max year with the year
                            year = (short)(Date.MaxYear - (Date.MaxYear % 100) + year);

                            if (year > Date.MaxYear)
                            {
                                // if the year is greater than the max year
                                // decrement the year by 100
                                // 2099 would be 1999
                                year -= 100;
                            }

                            date.Year = year;

                            if (date.Year != Date.UnknownYear)
                            {
                                return true;
                            }
                        }
                    }
                }
            }

            return false;
        }

        /// <summary>
        /// Finds the specified day.
        /// </summary>
        /// <param name="text">The date part to find.</param>
        /// <returns>Returns the date part, if valid, otherwise returns null.</returns>
        private DatePart FindDay(string text)
        {
            if (this.dictionary.TryGetValue(text, out DateNode node))
            {
                return node.DayOfMonth;
            }

            return null;
        }

        /// <summary>
        /// Finds the specified month.
        /// </summary>
        /// <param name="text">The month to find.</param>
        /// <returns>Returns the date part, if valid, otherwise returns null.</returns>
        private MonthDatePart FindMonth(string text)
        {
            if (this.dictionary.TryGetValue(text, out DateNode node))
            {
                return node.MonthOfYear;
            }

            return null;
        }

        /// <summary>
        /// Locates the specified date node that represents the given data part, if it exists.
        /// </summary>
        /// <param name="text">The date part to find.</param>
        /// <returns>Returns the date node, if valid, otherwise returns null.</returns>
        private DateNode FindNode(string text)
        {
            this.dictionary.TryGetValue(text, out DateNode node);

            return node;
        }

        /// <summary>
        /// Returns a two digit year represented as a string.
        /// </summary>
        /// <param name="text">The entire date.</param>
        /// <returns>The two digit year as a string.</returns>
        public static string GetTwoDigitYear(string text)
        {
            // One digit is zero padded, for example "7" becomes "07". Three characters are assumed
            // to be a quote plus two digits, as IsTwoDigitYear checks. Any other length is
            // returned unchanged.
            if (text.Length == 1)
            {
                // if only one digit exists for the year, add a zero to the left to generate a two digit year.
                // 7 would be converted to 07.
                text = "0" + text;
                return text;
            }
            else if (text.Length == 3)
            {
                // if the year has a leading single quote, strip it off and return the rest of the text.
                text = text.Substring(1);
            }

            return text;
        }

        /// <summary>
        /// Parses the contents of a stream into the date term dictionary.
        /// </summary>
        /// <param name="stream">The stream that contains the xml containing all of the date parts.</param>
        private void InitializeFromStream(Stream stream)
        {
            // The authority is always loaded with "en" as its primary culture. It throws if the
            // embedded XML has no compatible culture, and it closes the stream.
            DateAuthority dateAuthority = new DateAuthority(new CultureInfo("en"), stream);

            // Terms from all cultures go into one dictionary. When cultures share a term, the
            // earlier culture's parts win in Merge and the later ones only fill empty slots.
            this.dictionary = new Dictionary<string, DateNode>(GlobalStringComparer.Instance);

            foreach (DateAuthorityCulture culture in dateAuthority.Cultures)
            {
                foreach (var kvp in culture.Terms)
                {
                    string key = kvp.Key;
                    if (this.dictionary.TryGetValue(key, out DateNode item))
                    {
                        item.Merge(kvp.Value);
                    }
                    else
                    {
                        this.dictionary.Add(key, kvp.Value);
                    }
                }
            }
        }

        /// <summary>
        /// Determines if a two digit year is valid.
        /// </summary>
        /// <param name="text">The text to check.</param>
        /// <returns>Returns a flag indicating if the string was a valid two digit year.</returns>
        public static bool IsTwoDigitYear(string text)
        {
            // Accepts "7", "07" and "'07". Only ASCII digits count.
            return (text.Length == 1 && IsValidNumber(text[0])) ||
                    (text.Length == 2 && IsValidNumber(text[0]) && IsValidNumber(text[1])) ||
                    (text.Length == 3 && text[0] == '\'' && IsValidNumber(text[1]) && IsValidNumber(text[2]));
        }

        private static bool IsValidNumber(char c)
        {
            return c >= '0' && c <= '9';
        }

        /// <summary>
        /// Determines if a character is a valid date separator.
        /// </summary>
        /// <param name="c">The character to check.</param>
        /// <returns>A bool indicating if the given character was valid.</returns>
        public static bool IsValidSeparator(char c)
        {
            switch (c)
            {
                case ' ':
                case '.':
                case '-':
                case '/':
                    {
                        return true;
                    }
            }
            
            return false;
        }

        /// <summary>
        /// Generates a date from the given string based on the 'culture' rules of numbers/separators/etc
        /// </summary>
        /// <param name="text">The date to be parsed.</param>
        /// <param name="culture">The culture to use to parse the date.</param>
        /// <returns>The parsed date from the given text and culture.</returns>
        public Date ParseCulture(string text, CultureInfo culture)
        {
            // Only text of 14 characters or fewer is tried with culture rules. Anything longer
            // goes straight to the invariant parse.
            if (text.Length <= 14)
            {
                text = GlobalStringComparer.Instance.Normalize(text);

                if (text.Length <= 5 && cultureRegexDayMonth.IsMatch(text))
                {
                    // The current year is appended so DateTime can parse a day and month alone.
                    // This means "29 2" only succeeds in a leap year, and otherwise falls through
                    // to ParseInvariant.
                    string fakeDate = text + " " + DateTime.Now.Year.ToString();
                    if (DateTime.TryParse(fakeDate, culture.DateTimeFormat, DateTimeStyles.AllowWhiteSpaces, out DateTime dateTime))
                    {
                        // The year taken from the parse is dropped, so the result reports an
                        // unknown year.
                        return new Date(Date.UnknownYear, (sbyte)dateTime.Month, (sbyte)dateTime.Day);
                    }
                }
                else if (cultureRegexFull.IsMatch(text))
                {
                    text = GlobalStringComparer.Instance.Normalize(text);
                    if (DateTime.TryParse(text, culture.DateTimeFormat, DateTimeStyles.AllowWhiteSpaces, out DateTime dateTime))
                    {
                        return new Date((short)dateTime.Year, (sbyte)dateTime.Month, (sbyte)dateTime.Day);
                    }
                }
            }

            return this.ParseInvariant(text);
        }

        /// <summary>
        /// Parses the given text for a day in a language-invariant fashion.
        /// </summary>
        /// <param name="text">The text containing the day.</param>
        /// <returns>The matching day part, or null if none was found.</returns>
        public DatePart ParseDayInvariant(string text)
        {
            return this.FindDay(text);
        }

        /// <summary>
        /// Parses the given text for a day, month, and year in a language-invariant fashion.
        /// </summary>
        /// <param name="text">The text containing the day, month, and/or year.</param>
        /// <param name="swap">Set to true if the day and month were swapped.</param>
        /// <returns>The parsed date, or an unknown date if the text could not be parsed.</returns>
        public Date ParseDayMonthYear(string text, ref bool swap)
        {
            // to account for 4 digit years: 
            // the minimum length is 1, for the day, then 1 for the month separator, then 1 for the month, then 1 for the year separator, then 2 for the year
            // the maximum length is 2, for the day, then 1 for the month separator, then 2 for the month, then 1 for the year separator, then 4 for the year
            if (text.Length >= 6 && text.Length <= 10)
            {
                // Walks a day of one or two digits, a separator, a month of one or two digits, a
                // separator, and then a year. For example, "12/05/2015" gives day 12, month 5,
                // year 2015.
                int i = 0;
                int start;

                if (IsValidNumber(text[i++]))
                {
                    if (IsValidNumber(text[i]))
                    {
                        i++;
                    }

                    if (IsValidSeparator(text[i]))
                    {
                        string dayText = text.Substring(0, i++);
                        if (sbyte.TryParse(dayText, out sbyte day))
                        {
                            // the month should now start at i because i has been incremented
                            start = i;
                            // If everything after the day is already a year, such as "5 2015", a
                            // date is built from just the year and that number.
                            short year = this.ParseYearInvariant(text.Substring(i));

                            if (year != Date.UnknownYear)
                            {
                                return new Date(year, day);
                            }

                            if (i < text.Length)
                            {
                                if (IsValidNumber(text[i++]) && i < text.Length)
                                {
                                    if (IsValidNumber(text[i]))
                                    {
                                        i++;
                                    }

                                    if (i < text.Length && IsValidSeparator(text[i]))
                                    {
                                        string monthText = text.Substring(start, i - start);
                                        
                                        if (sbyte.TryParse(monthText, out sbyte month))
                                        {
                                            i++;
                                            year = this.ParseYearInvariant(text.Substring(i));
                                            if (year != Date.UnknownYear)
                                            {
                                                // When the second number is not a valid month, the
                                                // two are swapped. For example, "05/13/2015" gives
                                                // month 5, day 13, with swap set.
                                                if (Date.IsValidMonth(month))
                                                {
                                                    return new Date(year, month, day);
                                                }
                                                else
                                                {
                                                    swap = true;
                                                    return new Date(year, day, month);
                                                }
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return Date.Unknown;
        }

        /// <summary>
        /// Parses the given day number.
        /// </summary>
        /// <param name="text">A string containing the day.</param>
        /// <returns>A parsed day based off the number passed in.</returns>
        private sbyte ParseDayNumber(string text)
        {
            // NumberStyles.None rejects signs and spaces, so "05" gives 5 while "-5" and " 5" give
            // 0. Values above 127 also give 0.
            if (sbyte.TryParse(text, NumberStyles.None, null, out sbyte day))
            {
                return day;
            }

            return 0;
        }

        /// <summary>
        /// Parses the given text for a date into a known format.
        /// </summary>
        /// <param name="text">The text to be processed.</param>
        /// <param name="format">The date format to apply.</param>
        public Date ParseFormat(string text, string format)
        {
            if (DateTime.TryParseExact(text, format, CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out DateTime dateTime))
            {
                return new Date((short)dateTime.Year, (sbyte)dateTime.Month, (sbyte)dateTime.Day);
            }
            else if (DateTime.TryParseExact(text, Regex.Replace(format, "y+", "yyyy"), CultureInfo.InvariantCulture, DateTimeStyles.AllowWhiteSpaces, out dateTime))
            {
                return new Date((short)dateTime.Year, (sbyte)dateTime.Month, (sbyte)dateTime.Day);
            }

            return this.ParseInvariant(text);
        }

        /// <summary>
        /// Parses the date invariant.
        /// </summary>
        /// <param name="text">A string containing the date part to search through.</param>
        /// <returns>Returns a valid date object from the data part.</returns>
        public Date ParseInvariant(string text)
        {
            return this.ParseInvariant(text, out var swap);
        }

        /// <summary>
        /// Parses the specified date using the specified regular expression.
        /// </summary>
        /// <param name="text">The date part to parse.</param>
        /// <param name="expression">The regular expression in which to parse the data part.</param>
        /// <returns>Returns a date from the date string based on the regular expression.</returns>
        public Date ParseInvariant(string text, Regex expression)
        {
            Match match = expression.Match(text);

            Date date = Date.Unknown;

            if (match.Success)
            {
                Group group = match.Groups["year"];
                // The year group must parse. Without it the unknown date is returned at once, even
                // if a month or day matched.
                if ((date.Year = this.ParseYearInvariant(group.Value)) == Date.UnknownYear)
                {
                    return date;
                }

                DatePart datePart;

                group = match.Groups["month"];
                Group dayGroup = match.Groups["day"];

                MonthDatePart monthPart = this.ParseMonthInvariant(group.Value);

                // If the month group does not name a month, the groups are read the other way
                // round, so day-first and month-first patterns both resolve.
                if (monthPart == null)
                {
                    monthPart = this.ParseMonthInvariant(dayGroup.Value);
                    datePart = this.ParseDayInvariant(group.Value);
                }
                else
                {
                    datePart = this.ParseDayInvariant(dayGroup.Value);
                }

                if (monthPart != null)
                {
                    date.Month = monthPart.Value;
                }

                if (datePart != null)
                {
                    date.Day = datePart.Value;
                }
            }

            return date;
        }

        /// <summary>
        /// Parses the given text for a date in a language-invariant fashion.
        /// </summary>
        /// <param name="text">The text containing the date.</param>
        /// <param name="swap">A bool to save off if the date has had its day and month swapped.</param>
        /// <returns>A date containing the parsed date.</returns>
        public Date ParseInvariant(string text, out bool swap)
        {
            // The order matters. ISO comes first, then separated day/month/year, then compact
            // forms, and only then the slower word scan. swap is reset after ISO because ISO never
            // swaps.
            Date date = this.ParseIso8601(text);
            swap = false;

            if (date.Year == Date.UnknownYear)
            {
                if ((date = this.ParseDayMonthYear(text, ref swap)).Year != Date.UnknownYear)
                {
                    return date;
                }

                if ((date = this.ParseSquished(text)).Year != Date.UnknownYear)
                {
                    return date;
                }

                List<string> words = TextParser.GetWords(text);

                // Each word is first tried paired with the next one so two-word terms can match.
                // After a pair matches, the loop still moves ahead by one, so the second word is
                // tried again as the start of the next pair.
                for (int index = 0; index < words.Count; index++)
                {
                    // once valid numbers have been found for a year, a month, and a day, return the date
                    if (date.Year != Date.UnknownYear && date.Month != 0 && date.Day != 0)
                    {
                        return date;
                    }

                    string word;
                    if (index < words.Count - 1)
                    {
                        word = words[index] + " " + words[index + 1];

                        if (this.AddDatePart(word, ref date, ref swap))
                        {
                            // continue so it doesn't try to process the word as its own
                            continue;
                        }
                    }

                    // if there was no two word pair
                    // process the individual word and add it to the date
                    word = words[index];
                    this.AddDatePart(word, ref date, ref swap);
                }
            }
            
            return date;
        }

        /// <summary>
        /// Parses the given date string and validates it based on the ISO 8601 format. 
        /// </summary>
        /// <param name="text">A string containing the date to parse.</param>
        public Date ParseIso8601(string text)
        {
            // The year must be the first four characters. The separators after the year and the
            // month are optional and may be a space or '-', so "2015-03-12", "2015 03 12" and
            // "20150312" all parse.
            if (text.Length >= 4)
            {
                // formats of the month and day must be double-digits
                int index = 4;

                short year = this.ParseYearInvariant(text.Substring(0, index));

                if (year != Date.UnknownYear)
                {
                    var date = new Date(year);
                    if (date.Year != Date.UnknownYear)
                    {
                        // return the date if the index is the same as the length of the text
                        if (text.Length == index)
                        {
                            return date;
                        }

                        // Text between five characters and a full date, such as "2015-", falls
                        // through to the unknown date rather than returning the year.
                        if (text.Length >= 6)
                        {
                            // update the index if the character is a space
                            char sep = text[index];
                            if (sep == ' ' || sep == '-')
                            {
                                index++;
                            }

                            if ((index + 2) <= text.Length)
                            {
                                var monthText = text.Substring(index, 2);

                                sbyte month = this.ParseMonthNumber(monthText);
                                if (month != 0 && (date.Month = month) != 0)
                                {
                                    index += 2;

                                    // return the date if the index is the same as the length of the text
                                    if (index == text.Length)
                                    {
                                        return date;
                                    }

                                    if (index < text.Length)
                                    {
                                        // update the index if the character is a space
                                        sep = text[index];
                                        if (sep == ' ' || sep == '-')
                                        {
                                            index++;
                                        }

                                        if ((index + 2) <= text.Length)
                                        {
                                            var dayText = text.Substring(index, 2);
                                            sbyte day = this.ParseDayNumber(dayText);

                                            if (day != 0 && (date.Day = day) != 0)
                                            {
                                                return date;
                                            }
                                        }
                                    }
                                }
                            }
                        }
                    }
                }
            }

            return Date.Unknown;
        }

        /// <summary>
        /// Parses the given text for a month in a language-invariant fashion.
        /// </summary>
        /// <param name="text">The text containing the month.</param>
        /// <returns>The matching month part, or null if none was found.</returns>
        public MonthDatePart ParseMonthInvariant(string text)
        {
            return this.FindMonth(text);
        }

        /// <summary>
        /// Parses a month number.
        /// </summary>
        /// <param name="text">A string containing the month number.</param>
        /// <returns>Returns a month value parsed from the number that was passed in, or 0 if it is not a number.</returns>
        private sbyte ParseMonthNumber(string text)
        {
            if (sbyte.TryParse(text, NumberStyles.None, null, out sbyte signedByte))
            {
                return signedByte;
            }

            return 0;
        }

        /// <summary>
        /// Parses the given text for a 'squished' date record type such as 22Oct2015
        /// </summary>
        /// <param name="text">The text containing the 'squished' date.</param>
        private Date ParseSquished(string text)
        {
            // Accepts "22Oct2015" with 9 characters and "2Oct2015" with 8. A two-digit day is
            // tried first, and "2O" fails, so the single digit is used. The month is always the
            // three letters before the last four characters.
            if (text.Length == 8 || text.Length == 9)
            {
                // check 2 digit day first
                sbyte day = this.ParseDayNumber(text.Substring(0, 2));

                // check single digit day second
                if (day == 0)
                {
                    day = this.ParseDayNumber(text.Substring(0, 1));
                }

                if (day != 0)
                {
                    short year = this.ParseYearInvariant(text.Substring(text.Length - 4, 4));
                    if (year != Date.UnknownYear)
                    {
                        string monthText = text.Substring(text.Length - 7, 3);

                        if (char.IsLetter(monthText[0]) && char.IsLetter(monthText[1]) && char.IsLetter(monthText[2]))
                        {
                            var month = this.FindMonth(monthText);
                            if (month != null)
                            {
                                return new Date(year, month.Value, day);
                            }
                        }
                    }
                }
            }

            return Date.Unknown;
        }

        /// <summary>
        /// Parses the given text for a year in a language-invariant fashion.
        /// </summary>
        /// <param name="text">The text containing the year.</param>
        /// <returns>A two-byte, signed-integer containing the parsed year.</returns>
        public short ParseYearInvariant(string text)
        {
            if (text.Length > 0)
            {
                // A leading 'c' or 'C' is dropped, so "c1850" reads as 1850.
                if (text[0] == 'c' || text[0] == 'C')
                {
                    text = text.Substring(1);
                }
            }

            // Only unsigned digits that pass Date.IsValidYear count. Anything else returns
            // UnknownYear.
            if (short.TryParse(text, NumberStyles.None, null, out var year) && Date.IsValidYear(year))
            {
                return year;
            }

            return Date.UnknownYear;
        }

        /// <summary>
        /// Takes the searchable text and if any whole years are found, those years
        /// are parsed and added to the specified list.
        /// </summary>
        /// <param name="text">The text in which to search for years.</param>
        /// <param name="years">The list holding the whole years - if any exist.</param>
        public void ParseYearsInvariant(string text, List<short> years)
        {
            List<string> words = TextParser.GetWords(text);

            for (int index = 0; index < words.Count; index++)
            {
                short year = this.ParseYearInvariant(words[index]);

                if (year != Date.UnknownYear)
                {
                    if (Date.IsValidYear(year))
                    {
                        // Each year is added once, in the order it first appears. Years already in
                        // the caller's list are not added again.
                        if (!years.Contains(year))
                        {
                            years.Add(year);
                        }
                    }
                }
            }
        }
    }
}
