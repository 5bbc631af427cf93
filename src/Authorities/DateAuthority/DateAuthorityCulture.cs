/*
 * Builds one culture's date vocabulary from an XML node. The constructor reads the id attribute
 * into a CultureInfo and collects the day-of-month, day-of-week and month entries into lists.
 * CompileDictionary then indexes every entry under its name, number, abbreviation and variants in
 * the case-insensitive Terms dictionary, so the lists must be filled before that call. Optional
 * word lists are read last and stay empty when their element is missing, and CompileDateFormat can
 * turn a culture's short date pattern into the regex exposed as DateExpression.
 */
using System;
using System.Collections.Generic;
using System.Globalization;
using System.Text;
using System.Text.RegularExpressions;
using System.Xml;

namespace Augmentation.Authorities.DateAuthority {
    //:ts=4:et
    public class DateAuthorityCulture {
        #region Public Constants

        public const string AttributeId = "id";
        public const string TagCulture = "culture";
        public const string TagDay = "day";
        public const string TagDayOfMonth = "day_of_month";
        public const string TagDayOfWeek = "day_of_week";
        public const string TagDayWords = "day_words";
        public const string TagHourWords = "hour_words";
        public const string TagMonth = "month";
        public const string TagMonthOfYear = "month_of_year";
        public const string TagMonthWords = "month_words";
        public const string TagWeekWords = "week_words";
        public const string TagYearWords = "year_words";
        public const string TagZeroWords = "zero_words";

        #endregion

        #region Public Class Methods

        /// <summary>
        /// Needs an id attribute whose value CultureInfo recognises; a missing attribute or an
        /// unknown name throws here. Element paths are relative to cultureNode, so days are read
        /// from day_of_month/day and day_of_week/day, and months from month_of_year/month.
        /// </summary>
        public DateAuthorityCulture(XmlNode cultureNode) {
            id = cultureNode.Attributes[DateAuthorityCulture.AttributeId].Value;
            culture = new CultureInfo(id);
            // Passes the instance's own CultureInfo object, which the reference check in
            // CompileDateFormat skips, so DateExpression is still null once the constructor
            // finishes.
            CompileDateFormat(culture);
            string query = String.Format("{0}/{1}", DateAuthorityCulture.TagDayOfMonth, DateAuthorityCulture.TagDay);
            XmlNodeList nList = cultureNode.SelectNodes(query);
            for(int i = 0; i < nList.Count; ++i) {
                dayOfMonthList.Add(new DatePart(nList[i]));
            }
            XmlNodeList weekDayList;
            query = String.Format("{0}/{1}", DateAuthorityCulture.TagDayOfWeek, DateAuthorityCulture.TagDay);
            weekDayList = cultureNode.SelectNodes(query);
            for(int i = 0; i < weekDayList.Count; ++i) {
                dayOfWeekList.Add(new DatePart(weekDayList[i]));
            }
            XmlNodeList monthList;
            query = String.Format("{0}/{1}", DateAuthorityCulture.TagMonthOfYear, DateAuthorityCulture.TagMonth);
            monthList = cultureNode.SelectNodes(query);
            for(int i = 0; i < monthList.Count; ++i) {
                monthOfYearList.Add(new MonthDatePart(monthList[i]));
            }
            // Reads only the three lists, so it runs after all of them are filled.
            CompileDictionary();
            XmlNode node;
            node = cultureNode.SelectSingleNode(DateAuthorityCulture.TagYearWords);
            if(node != null) {
                yearWords = node.InnerText.Trim();
            }
            node = cultureNode.SelectSingleNode(DateAuthorityCulture.TagMonthWords);
            if(node != null) {
                monthWords = node.InnerText.Trim();
            }
            node = cultureNode.SelectSingleNode(DateAuthorityCulture.TagWeekWords);
            if(node != null) {
                weekWords = node.InnerText.Trim();
            }
            node = cultureNode.SelectSingleNode(DateAuthorityCulture.TagDayWords);
            if(node != null) {
                dayWords = node.InnerText.Trim();
            }
            node = cultureNode.SelectSingleNode(DateAuthorityCulture.TagHourWords);
            if(node != null) {
                hourWords = node.InnerText.Trim();
            }
            node = cultureNode.SelectSingleNode(DateAuthorityCulture.TagZeroWords);
            if(node != null) {
                zeroWords = node.InnerText.Trim();
            }
        }

        #endregion

        #region Public Class Properties

        public CultureInfo Culture {
            get {
                return culture;
            }
        }

        public Regex DateExpression {
            get {
                return (dateFormatExpression);
            }
        }

        public string Id {
            get {
                return id;
            }
        }

        /// <summary>
        /// Keys compare without regard to case, and each key maps to a single DateNode that may
        /// hold parts of several kinds.
        /// </summary>
        public Dictionary<string, DateNode> Terms {
            get {
                return terms;
            }
        }

        #endregion

        #region Public Class Methods

        public void Validate() {
        }

        #endregion

        #region Private Class Methods

        /// <summary>
        /// Merges parts that share a key into one DateNode instead of failing on a duplicate key.
        /// If a month and a day of month both have value 1, key "1" holds both parts, each with its
        /// own DateType.
        /// </summary>
        private void AddKeyToDictionary(string key, DatePart part, DateType type) {
            DateNode value;
            if(terms.TryGetValue(key, out value)) {
                value.AddPart(part, type);
            } else {
                value = new DateNode();
                value.AddPart(part, type);
                terms.Add(key, value);
            }
        }

        /// <summary>
        /// Indexes a part under its normalized name, its value as digits, and a two-digit form for
        /// values 0 to 9 (so 7 is found as both "7" and "07"). It also indexes the normalized
        /// abbreviation, if present, and each normalized variant. Normalize uses Unicode form C, so
        /// composed and decomposed spellings of a name share a key.
        /// </summary>
        private void AddPartToDictionary(DatePart part, DateType type) {
            AddKeyToDictionary(part.Name.Normalize(), part, type);
            AddKeyToDictionary(part.Value.ToString(), part, type);
            if(part.Value <= 9 && part.Value >= 0) {
                // add leading 0
                AddKeyToDictionary(part.Value.ToString().PadLeft(2, '0'), part, type);
            }
            if(!String.IsNullOrEmpty(part.Abbreviation)) {
                AddKeyToDictionary(part.Abbreviation.Normalize(), part, type);
            }
            foreach(string term in part.Variants) {
                AddKeyToDictionary(term.Normalize(), part, type);
            }
        }

        /// <summary>
        /// Builds the expression at most once, from the short date pattern of a specific culture of
        /// the same language; a different language throws. A neutral culture, the very CultureInfo
        /// object held in this.culture, or a call after a successful build leaves DateExpression
        /// unchanged. For pattern M/d/yyyy with separator /, the result has month, day and year
        /// groups of 1-2, 1-2 and 1-4 digits, joined by single separator characters and not
        /// anchored.
        /// </summary>
        internal void CompileDateFormat(CultureInfo culture) {
            if(this.culture.TwoLetterISOLanguageName != culture.TwoLetterISOLanguageName) {
                throw new InvalidOperationException(String.Format("Cannot compile date format, language mismatch {0} != {1}",
                    this.culture.TwoLetterISOLanguageName, culture.TwoLetterISOLanguageName));
            } else {
                if(dateFormatExpression == null) {
                    // The != operator compares references here, so only the same object is
                    // skipped; an equal but distinct CultureInfo is compiled.
                    if(!culture.IsNeutralCulture && this.culture != culture) {
                        string[] dateParts = culture.DateTimeFormat.ShortDatePattern.Split(new string[] { culture.DateTimeFormat.DateSeparator },
                            StringSplitOptions.RemoveEmptyEntries);
                        StringBuilder sb = new StringBuilder();
                        foreach(string part in dateParts) {
                            if(sb.Length > 0) {
                                sb.Append(@"[\. -/]");
                            }
                            // The group names equal Date.MonthGroup, Date.YearGroup and
                            // Date.DayGroup, so captures use the same names as Date's own
                            // patterns.
                            if(part[0] == 'm' || part[0] == 'M') {
                                sb.AppendFormat(@"(?<{0}>\d\d?)", DateAuthorityCulture.TagMonth);
                            } else if(part[0] == 'y' || part[0] == 'Y') {
                                sb.AppendFormat(@"(?<{0}>-?\d{{1,4}})", Date.YearGroup);
                            } else if(part[0] == 'd' || part[0] == 'D') {
                                sb.AppendFormat(@"(?<{0}>\d\d?)", DateAuthorityCulture.TagDay);
                            } else {
                                // A part that starts with anything other than m, y or d stops the
                                // build with an exception, and dateFormatExpression stays null.
                                throw new InvalidOperationException("Invalid date format string " + culture.DateTimeFormat.ShortDatePattern);
                            }
                        }
                        dateFormatExpression = new Regex(sb.ToString(), RegexOptions.IgnoreCase);
                    }
                }
            }
        }

        /// <summary>
        /// Months go in first, then days of the week, then days of month; the order only decides
        /// the order in which parts are added to a shared DateNode.
        /// </summary>
        private void CompileDictionary() {
            foreach(MonthDatePart monthPart in monthOfYearList) {
                AddPartToDictionary(monthPart, DateType.MonthOfYear);
            }
            foreach(DatePart dayPart in dayOfWeekList) {
                AddPartToDictionary(dayPart, DateType.DayOfWeek);
            }
            foreach(DatePart dayPart in dayOfMonthList) {
                AddPartToDictionary(dayPart, DateType.DayOfMonth);
            }
        }

        #endregion

        #region Private Constants

        internal const char leftParen = '(';
        internal const sbyte maxDaysMonth = 31;
        internal const sbyte minDaysMonth = 1;
        internal const char regexEndsWith = '$';
        internal const char regexOr = '|';
        internal const string regexOrString = "|";
        internal const string regexOrStringReplacement = "$|^";
        internal const char regexStartsWith = '^';
        internal const char rightParen = ')';
        internal const char spaceChar = ' ';
        internal const string spaceString = " ";

        #endregion

        #region Private Class Properties

        /// <summary>
        /// The constructor replaces this value, so the invariant culture is only in place before it
        /// runs.
        /// </summary>
        private CultureInfo culture = CultureInfo.InvariantCulture;
        private List<DatePart> dayOfMonthList = new List<DatePart>();
        private List<DatePart> dayOfWeekList = new List<DatePart>();
        private string dayWords = String.Empty;
        private string hourWords = String.Empty;
        private string id = String.Empty;
        private List<MonthDatePart> monthOfYearList = new List<MonthDatePart>();
        private string monthWords = String.Empty;
        /// <summary>
        /// OrdinalIgnoreCase matches a term whatever its letter case, comparing character by
        /// character without culture-specific rules.
        /// </summary>
        private Dictionary<string, DateNode> terms = new Dictionary<string, DateNode>(StringComparer.OrdinalIgnoreCase);
        private string weekWords = String.Empty;
        private string yearWords = String.Empty;
        private string zeroWords = String.Empty;
        private Regex dateFormatExpression;

        #endregion
    }
}
