/*
 * Represents a calendar date or an ISO 8601 duration in which any part may be unknown, kept as
 * small signed fields with marker values: -128 for time parts, 0 for day and month, and -32768 for
 * the year. A value is built in one of three ways: the field constructors check each part's range
 * and store a marker for any part outside it; the string constructor matches one of two regexes
 * and applies the same checks; the seconds constructor splits a total of seconds into parts.
 * GetHash turns a value back into a seconds count using average month and year lengths, and
 * comparison, equality and DateDiff all work on that count. ToString chains per-part append
 * helpers, each of which writes nothing for an unknown part. The year range used by validation is
 * static and shared by every instance.
 */
using System;
using System.Text;
using System.Text.RegularExpressions;

namespace Augmentation.Authorities.DateAuthority {
    //:ts=4:et
    public struct Date : IComparable<Date>, ICloneable {
        #region Public Constants

        // Unknown Date
        public const sbyte UnknownSeconds = -128;

        /// <summary>
        /// The three time markers share the value -128, which lies outside every valid time range,
        /// so any of them can stand for any time part; day and month use 0, which is below their
        /// minimum of 1.
        /// </summary>
        public const sbyte UnknownMinutes = -128;
        public const sbyte UnknownHours = -128;
        public const sbyte UnknownDay = 0;
        public const sbyte UnknownMonth = 0;
        public const short UnknownYear = -32768;
        /// <summary>
        /// These group names are used by both regexes below and by the pattern DateAuthorityCulture
        /// builds, and the string constructor looks groups up by them, so they must match the names
        /// inside the patterns.
        /// </summary>
        public const string YearGroup = "year";
        public const string MonthGroup = "month";
        public const string DayGroup = "day";
        public const string HoursGroup = "hour";
        public const string MinutesGroup = "minute";
        public const string SecondsGroup = "second";

        // Formats for durations
        public const char YearChar = 'Y';

        /// <summary>
        /// MonthChar and MinutesChar are both 'M'; a duration tells them apart only by whether they
        /// come after the 'T'.
        /// </summary>
        public const char MonthChar = 'M';
        public const char DayChar = 'D';
        public const char HoursChar = 'H';
        public const char MinutesChar = 'M';
        public const char SecondsChar = 'S';

        #endregion

        #region Constructor
        /// <summary>
        /// Unset parts get their markers, and month and day 0 are themselves the markers. The
        /// chained call passes the time markers in a different slot order, which changes nothing
        /// because all three are -128.
        /// </summary>
        public Date(short year)
            : this(year, 0, 0, UnknownSeconds, UnknownMinutes, UnknownHours, false) {
        }

        public Date(short year, sbyte month)
            : this(year, month, 0, UnknownSeconds, UnknownMinutes, UnknownHours, false) {
        }

        public Date(
            short year,
            sbyte month,
            sbyte day)
            : this(year, month, day, UnknownSeconds, UnknownMinutes, UnknownHours, false) {
        }

        public Date(
            short year,
            sbyte month,
            sbyte day,
            sbyte hours)
            : this(year, month, day, hours, UnknownSeconds, UnknownMinutes, false) {
        }

        public Date(
            short year,
            sbyte month,
            sbyte day,
            sbyte hours,
            sbyte minutes)
            : this(year, month, day, hours, minutes, UnknownSeconds, false) {
        }

        public Date(
            short year,
            sbyte month,
            sbyte day,
            sbyte hours,
            sbyte minutes,
            sbyte seconds)
            : this(year, month, day, hours, minutes, seconds, false) {
        }

        /// <summary>
        /// These overloads mirror the ones above with an explicit duration flag; when isDuration is
        /// true the year is kept even outside MinYear..MaxYear.
        /// </summary>
        public Date(
            short year,
            bool isDuration)
            : this(year, 0, 0, UnknownSeconds, UnknownMinutes, UnknownHours, isDuration) {
        }

        public Date(
            short year,
            sbyte month,
            bool isDuration)
            : this(year, month, 0, UnknownSeconds, UnknownMinutes, UnknownHours, isDuration) {
        }

        public Date(
            short year,
            sbyte month,
            sbyte day,
            bool isDuration)
            : this(year, month, day, UnknownSeconds, UnknownMinutes, UnknownHours, isDuration) {
        }

        public Date(
            short year,
            sbyte month,
            sbyte day,
            sbyte hours,
            bool isDuration)
            : this(year, month, day, hours, UnknownSeconds, UnknownMinutes, isDuration) {
        }

        public Date(
            short year,
            sbyte month,
            sbyte day,
            sbyte hours,
            sbyte minutes,
            bool isDuration)
            : this(year, month, day, hours, minutes, UnknownSeconds, isDuration) {
        }

        /// <summary>
        /// A field outside its range becomes its unknown marker instead of throwing. For example,
        /// month 13 is stored as 0. A duration's year is a count and is not checked against MinYear.
        /// </summary>
        public Date(
            short year,
            sbyte month,
            sbyte day,
            sbyte hours,
            sbyte minutes,
            sbyte seconds,
            bool isDuration) {
            this.isDuration = isDuration;
            // Each part is checked on its own and never against the others, so day 31 with month 2
            // is kept as given.
            if(IsValidSeconds(seconds)) {
                this.seconds = seconds;
            } else {
                this.seconds = UnknownSeconds;
            }
            if(IsValidMinutes(minutes)) {
                this.minutes = minutes;
            } else {
                this.minutes = UnknownMinutes;
            }
            if(IsValidHours(hours)) {
                this.hours = hours;
            } else {
                this.hours = UnknownHours;
            }
            if(IsValidDay(day)) {
                this.day = day;
            } else {
                this.day = UnknownDay;
            }
            if(IsValidMonth(month)) {
                this.month = month;
            } else {
                this.month = UnknownMonth;
            }
            if(isDuration || IsValidYear(year)) {
                this.year = year;
            } else {
                this.year = UnknownYear;
            }
        }

        /// <summary>
        /// Rebuilds a non-duration value from a seconds count such as the one GetHash returns.
        /// </summary>
        public Date(double hashCode)
            : this(hashCode, false) {
        }

        /// <summary>
        /// Splits a seconds count into parts by repeated division and remainder, using the average
        /// lengths from the constants. For 90061, year and month are 0 and day is 1 (86400
        /// seconds); the remaining 3661 gives hours 1, and the remaining 61 gives minutes 1 and
        /// seconds 1. Parts are stored without the field constructor's range checks, and a zero
        /// part stays 0 rather than becoming its marker.
        /// </summary>
        public Date(double hashCode, bool isDuration) {
            this.isDuration = isDuration;
            this.year = (short)(hashCode / Date.secondsYear);
            // Only the year keeps the sign, because Math.Abs makes every smaller part
            // non-negative. For -47336400 (-1.5 years), the year truncates to -1 and the month
            // comes out as 6.
            hashCode = Math.Abs(hashCode % Date.secondsYear);
            this.month = (sbyte)(hashCode / Date.secondsMonth);
            hashCode = hashCode % Date.secondsMonth;
            this.day = (sbyte)(hashCode / Date.secondsDay);
            hashCode = hashCode % Date.secondsDay;
            this.hours = (sbyte)(hashCode / Date.secondsHour);
            hashCode = hashCode % Date.secondsHour;
            // minutesHour is 60 and serves here as the number of seconds per minute.
            this.minutes = (sbyte)(hashCode / Date.minutesHour);
            hashCode = hashCode % Date.minutesHour;
            this.seconds = (sbyte)hashCode;
        }

        /// <summary>
        /// Parses an ISO 8601 date, readable date or duration string. It throws for any other
        /// format and for a string the pattern rejects. A group that is missing or out of range
        /// becomes unknown, so with the default MinYear of 1000 the year "0999" parses but is
        /// stored as unknown. A duration's year is a count and is not checked against MinYear.
        /// </summary>
        public Date(string data, DateFormat format) {
            Group group = null;
            Regex exp = null;
            if(format == DateFormat.Iso8601
                || format == DateFormat.Iso8601Readable) {
                isDuration = false;
                exp = iso8601DateExp;
            } else if(format == DateFormat.Iso8601Duration) {
                isDuration = true;
                exp = iso8601DurationExp;
            } else {
                // Any format other than these three, Long and Iso8601Date included, has no parser
                // and throws here.
                throw new Exception("Invalid format specified for date string parsing");
            }
            // Leading and trailing whitespace is dropped before matching, and both patterns are
            // anchored at each end. A null string fails at Trim with a NullReferenceException.
            Match match = exp.Match(data.Trim());
            if(!match.Success) {
                throw new ArgumentException("Invalid date string: " + data);
            }

            // Groups returns an unsuccessful group for a name that did not take part in the match,
            // so each optional part is tested with Success before it is parsed.
            group = match.Groups[Date.YearGroup];
            // Both regexes allow at most four digits and a minus sign, so the parsed year always
            // fits a short.
            if(group.Success) {
                // year optional
                year = Int16.Parse(group.Value);
                if(!isDuration && year < 0) {
                    // Years below 1 are written one lower, so "-0001" is year 0.
                    year++;
                }
                if(!isDuration && !Date.IsValidYear(year)) {
                    year = Date.UnknownYear;
                }
            } else {
                year = Date.UnknownYear;
            }

            group = match.Groups[Date.MonthGroup];
            if(group.Success) {
                // month is optional
                month = SByte.Parse(group.Value);
                // At most two digits are captured, so the value fits an sbyte. "00" parses to 0,
                // which is the month marker, so it passes the check and reads as unknown; "13"
                // fails the check and also becomes unknown.
                if(!Date.IsValidMonth(month)) {
                    month = Date.UnknownMonth;
                }
            } else {
                month = Date.UnknownMonth;
            }

            group = match.Groups[Date.DayGroup];
            if(group.Success) {
                // day is optional
                day = SByte.Parse(group.Value);
                // "00" is the day marker, and values from 32 to 99 fail the 1..31 check and become
                // unknown.
                if(!Date.IsValidDay(day)) {
                    day = Date.UnknownDay;
                }
            } else {
                day = Date.UnknownDay;
            }

            group = match.Groups[Date.HoursGroup];
            if(group.Success) {
                // time is optional
                hours = SByte.Parse(group.Value);
                // Hours "24" fails the 0..23 check and becomes unknown rather than rolling over to
                // the next day.
                if(!Date.IsValidHours(hours)) {
                    hours = Date.UnknownHours;
                }
            } else {
                hours = Date.UnknownHours;
            }
            group = match.Groups[Date.MinutesGroup];
            if(group.Success) {
                // minutes is optional
                minutes = SByte.Parse(group.Value);
                if(!Date.IsValidMinutes(minutes)) {
                    minutes = Date.UnknownMinutes;
                }
            } else {
                minutes = Date.UnknownMinutes;
            }
            group = match.Groups[Date.SecondsGroup];
            if(group.Success) {
                // seconds is optional
                seconds = SByte.Parse(group.Value);
                if(!Date.IsValidSeconds(seconds)) {
                    seconds = Date.UnknownSeconds;
                }
            } else {
                seconds = Date.UnknownSeconds;
            }
        }
        #endregion

        #region Public Validation Methods

        /// <summary>
        /// Each check also accepts its part's marker, so a constructor or setter never rejects a
        /// value for being unknown.
        /// </summary>
        public static bool IsValidSeconds(sbyte seconds) {
            return ((seconds >= minSeconds && seconds <= maxSeconds) || seconds == UnknownSeconds);
        }

        public static bool IsValidMinutes(sbyte minutes) {
            return ((minutes >= minMinutes && minutes <= maxMinutes) || minutes == UnknownMinutes);
        }

        public static bool IsValidHours(sbyte hours) {
            return ((hours >= minHours && hours <= maxHours) || hours == UnknownHours);
        }

        public static bool IsValidDay(sbyte day) {
            return ((day >= minDay && day <= maxDay) || day == UnknownDay);
        }

        public static bool IsValidMonth(sbyte month) {
            return ((month >= minMonth && month <= maxMonth) || month == UnknownMonth);
        }

        /// <summary>
        /// Reads the static minYear and maxYear at the moment of the call, so the accepted range
        /// follows any later change to MinYear or MaxYear.
        /// </summary>
        public static bool IsValidYear(short year) {
            return ((year >= minYear && year <= maxYear) || year == UnknownYear);
        }

        /// <summary>
        /// The double overloads repeat the same bounds for wider or fractional values, so 30.5
        /// passes the seconds check while 59.5 does not.
        /// </summary>
        public static bool IsValidSeconds(double seconds) {
            return ((seconds >= minSecondsDouble && seconds <= maxSecondsDouble) || seconds == unknownSecondsDouble);
        }

        public static bool IsValidMinutes(double minutes) {
            return ((minutes >= minMinutesDouble && minutes <= maxMinutesDouble) || minutes == unknownMinutesDouble);
        }

        public static bool IsValidHours(double hours) {
            return ((hours >= minHoursDouble && hours <= maxHoursDouble) || hours == unknownHoursDouble);
        }

        public static bool IsValidDay(double day) {
            return ((day >= minDayDouble && day <= maxDayDouble) || day == unknownDayDouble);
        }

        public static bool IsValidMonth(double month) {
            return ((month >= minMonthDouble && month <= maxMonthDouble) || month == unknownMonthDouble);
        }

        /// <summary>
        /// Uses minYearDouble and maxYearDouble, which the MinYear and MaxYear setters keep equal
        /// to the short values.
        /// </summary>
        public static bool IsValidYear(double year) {
            return ((year >= minYearDouble && year <= maxYearDouble) || year == unknownYearDouble);
        }
        #endregion

        #region Public Methods

        /// <summary>
        /// Builds the text from the append helpers for the chosen format. timeStart starts at
        /// Int32.MaxValue, so a 'T' is inserted only when a format records where its time part
        /// begins and something was written after that point.
        /// </summary>
        public string ToString(DateFormat format) {
            int timeStart = Int32.MaxValue;
            StringBuilder sb = new StringBuilder();
            switch(format) {
                default:
                    throw new Exception("Invalid date format specified");
                // The && chain stops at the first unknown part: with the year known and the month
                // unknown, only the year is written and a known day is skipped. The same holds for
                // hours, minutes and seconds.
                case DateFormat.Iso8601:
                    // condensed
                    if(AppendYearShort(sb) && AppendMonthShort(sb)) {
                        AppendDayShort(sb);
                    }
                    // If the date part wrote nothing, timeStart is 0, so a value that has only a
                    // time prints as 'T' followed by the time, for example T0905.
                    timeStart = sb.Length;
                    if(AppendHoursShort(sb) && AppendMinutesShort(sb)) {
                        AppendSecondsShort(sb);
                    }
                    break;

                // Same chain with separators: AppendMonth and AppendDay prefix '-', AppendMinutes
                // and AppendSeconds prefix ':', and AppendHours writes no prefix, giving the shape
                // YYYY-MM-DDThh:mm:ss.
                case DateFormat.Iso8601Readable:
                    // basic
                    if(AppendYear(sb) && AppendMonth(sb)) {
                        AppendDay(sb);
                    }
                    timeStart = sb.Length;
                    if(AppendHours(sb) && AppendMinutes(sb)) {
                        AppendSeconds(sb);
                    }
                    break;

                // Each long helper ends its part with ", " and skips only its own unknown part, so
                // here a known day still prints when the month is unknown.
                case DateFormat.Long:
                // Long has no defined ISO equivalent
                    AppendYearLong(sb);
                    AppendMonthLong(sb);
                    AppendDayLong(sb);
                    AppendHoursLong(sb);
                    AppendMinutesLong(sb);
                    AppendSecondsLong(sb);
                    // Drops the final ", "; when every part is unknown the buffer is empty and
                    // stays so. timeStart is never set in this case, so no 'T' is added.
                    if(sb.Length > 1) {
                        sb.Length -= 2;
                    }
                    break;

                case DateFormat.Iso8601Duration:
                    // Parts that are 0 or unknown are left out, so when every part is left out the
                    // result is just "P".
                    sb.Append('P');
                    AppendYearDuration(sb);
                    AppendMonthDuration(sb);
                    AppendDayDuration(sb);
                    // Set after the date parts so that the 'T' lands before the first time part.
                    // With year 1, month 2 and hours 3 the result is P1Y2MT3H; with no time parts
                    // no 'T' is added.
                    timeStart = sb.Length;
                    AppendHoursDuration(sb);
                    AppendMinutesDuration(sb);
                    AppendSecondsDuration(sb);
                    break;
                case DateFormat.Iso8601Date:
                    // Writes the date part only, in readable form; timeStart stays at
                    // Int32.MaxValue, so no 'T' is ever added.
                    if(AppendYear(sb)) {
                        if(AppendMonth(sb)) {
                            AppendDay(sb);
                        }
                    }
                    break;
            }
            if(sb.Length > timeStart) {
                sb.Insert(timeStart, 'T');
            }
            return (sb.ToString());
        }

        /// <summary>
        /// Returns the absolute difference of the two GetHash values as a duration, so the argument
        /// order does not matter. Two values 90061 seconds apart give P1DT1H1M1S. Because months
        /// use an average length, a gap of 31 days (2678400 seconds) comes out as 1 month, 13 hours
        /// and 30 minutes.
        /// </summary>
        public static Date DateDiff(Date date1, Date date2) {
            if(date1.IsDuration != date2.IsDuration) {
                throw new Exception("Cannot get date difference when one date is a duration and the other is not a duration");
            }
            return (new Date(Math.Abs(date1.GetHash() - date2.GetHash()), true));
        }

        /// <summary>
        /// Reads local time and assigns the fields directly, skipping the range checks, while
        /// isDuration keeps its default of false. The year can therefore lie above MaxYear if
        /// MaxYear has been lowered.
        /// </summary>
        public static Date GetCurrent() {
            DateTime now = DateTime.Now;
            Date date = new Date {
                year = (short)now.Year,
                month = (sbyte)now.Month,
                day = (sbyte)now.Day,
                hours = (sbyte)now.Hour,
                minutes = (sbyte)now.Minute,
                seconds = (sbyte)now.Second
            };
            return (date);
        }

        /// <summary>
        /// Converts the value to seconds: year × 31557600 + month × 2629800 + day × 86400 + hours ×
        /// 3600 + minutes × 60 + seconds. An unknown month or day is already 0, and an unknown year
        /// or time part adds 0, so an unknown hour counts the same as hour 0. For a negative year
        /// the smaller parts are subtracted, so year -1 with month 1 gives -31557600 - 2629800.
        /// </summary>
        public double GetHash() {
            if(year < 0 && year != Date.UnknownYear) {
                return (((double)year * Date.secondsYear)
                    - ((double)month * Date.secondsMonth)
                    - ((double)day * Date.secondsDay)
                    - ((hours == Date.UnknownHours) ? 0 : ((double)hours * Date.secondsHour))
                    - ((minutes == Date.UnknownMinutes) ? 0 : ((double)minutes * Date.minutesHour))
                    - ((seconds == Date.UnknownSeconds) ? 0 : (double)seconds)
                );
            } else {
                return (((year == Date.UnknownYear) ? 0 : (double)year * Date.secondsYear)
                    + ((double)month * Date.secondsMonth)
                    + ((double)day * Date.secondsDay)
                    + ((hours == Date.UnknownHours) ? 0 : ((double)hours * Date.secondsHour))
                    + ((minutes == Date.UnknownMinutes) ? 0 : ((double)minutes * Date.minutesHour))
                    + ((seconds == Date.UnknownSeconds) ? 0 : (double)seconds)
                );
            }
        }

        /// <summary>
        /// Changes this struct in place, so when it is called on a copy, such as a value read from
        /// a property or a List element, only the copy changes.
        /// </summary>
        public void ClearTime() {
            hours = UnknownHours;
            minutes = UnknownMinutes;
            seconds = UnknownSeconds;
        }

        public void ClearDate() {
            year = UnknownYear;
            month = UnknownMonth;
            day = UnknownDay;
        }

        #endregion

        #region IComparable Members

        /// <summary>
        /// Orders by GetHash and so follows its rules: unknown parts count as 0 and the duration
        /// flag is ignored. The &gt;= branch is reached only when the hashes differ, so it acts as
        /// &gt;.
        /// </summary>
        public int CompareTo(Date obj) {
            double hash1 = GetHash();
            double hash2 = obj.GetHash();
            if(hash1 == hash2) {
                return (0);
            } else if(hash1 >= hash2) {
                return (1);
            } else {
                return (-1);
            }
        }

        #endregion

        #region ICloneable Members

        /// <summary>
        /// Goes through the validating constructor, so a part outside its range, which the seconds
        /// constructor or GetCurrent can produce, becomes its marker in the copy.
        /// </summary>
        public object Clone() {
            return new Date(year, month, day, hours, minutes, seconds, isDuration);
        }

        #endregion

        #region Object overloaded methods

        public override string ToString() {
            if(IsDuration) {
                return ToString(DateFormat.Iso8601Duration);
            } else {
                return ToString(DateFormat.Iso8601Readable);
            }
        }

        /// <summary>
        /// Because this throws, a Date cannot be a key in a Dictionary or HashSet, which call
        /// GetHashCode; key on GetHash instead.
        /// </summary>
        public override int GetHashCode() {
            throw new NotSupportedException("Object level GetHashCode method is not supported for Date struct, use GetHash method of the Date struct");
        }

        /// <summary>
        /// Two values are equal when their seconds counts match, so a date with an unknown time
        /// equals the same date at 00:00:00, and a duration can equal a date.
        /// </summary>
        public override bool Equals(object obj) {
            if(!(obj is Date)) {
                return (false);
            }
            Date date = (Date)obj;
            return GetHash() == date.GetHash();
        }

        #endregion

        #region Public Properties

        /// <summary>
        /// The setters ignore an out-of-range value without throwing, so the old value stays;
        /// assigning the marker makes the part unknown.
        /// </summary>
        public sbyte Seconds {
            get {
                return seconds;
            }
            set {
                if(IsValidSeconds(value)) {
                    seconds = value;
                }
            }
        }

        public sbyte Minutes {
            get {
                return minutes;
            }
            set {
                if(IsValidMinutes(value)) {
                    minutes = value;
                }
            }
        }

        public sbyte Hours {
            get {
                return hours;
            }
            set {
                if(IsValidHours(value)) {
                    hours = value;
                }
            }
        }

        public sbyte Day {
            get {
                return day;
            }
            set {
                if(IsValidDay(value)) {
                    day = value;
                }
            }
        }

        public sbyte Month {
            get {
                return month;
            }
            set {
                if(IsValidMonth(value)) {
                    month = value;
                }
            }
        }

        /// <summary>
        /// A duration's year accepts any short, while a date's year must lie within
        /// MinYear..MaxYear or be the marker.
        /// </summary>
        public short Year {
            get {
                return year;
            }
            set {
                if(isDuration || IsValidYear(value)) {
                    year = value;
                }
            }
        }

        public bool IsDuration {
            get {
                return isDuration;
            }
        }

        /// <summary>
        /// MinYear is static and shared by every Date. Changing it affects only checks made
        /// afterwards and leaves stored years as they are, and the setter keeps minYearDouble in
        /// step for the double overload.
        /// </summary>
        public static short MinYear {
            get {
                return minYear;
            }
            set {
                minYear = value;
                minYearDouble = (double)value;
            }
        }

        public static short MaxYear {
            get {
                return maxYear;
            }
            set {
                maxYear = value;
                maxYearDouble = (double)value;
            }
        }

        /// <summary>
        /// Passes the year marker to the one-argument constructor, so every part is unknown and
        /// IsDuration is false.
        /// </summary>
        public static Date Unknown {
            get {
                return new Date(Date.UnknownYear);
            }
        }
        #endregion

        #region Private Methods

        #region Append Methods

        private bool AppendSecondsShort(StringBuilder buffer) {
            if(seconds == UnknownSeconds) {
                return (false);
            }
            buffer.Append(seconds.ToString().PadLeft(2, '0'));
            return (true);
        }

        private bool AppendMinutesShort(StringBuilder buffer) {
            if(minutes == UnknownMinutes) {
                return (false);
            }
            buffer.Append(minutes.ToString().PadLeft(2, '0'));
            return (true);
        }

        private bool AppendHoursShort(StringBuilder buffer) {
            if(hours == UnknownHours) {
                return (false);
            }
            buffer.Append(hours.ToString().PadLeft(2, '0'));
            return (true);
        }

        private bool AppendDayShort(StringBuilder buffer) {
            if(day == UnknownDay) {
                return (false);
            }
            buffer.Append(day.ToString().PadLeft(2, '0'));
            return (true);
        }

        private bool AppendMonthShort(StringBuilder buffer) {
            if(month == UnknownMonth) {
                return (false);
            }
            buffer.Append(month.ToString().PadLeft(2, '0'));
            return (true);
        }

        /// <summary>
        /// Years below 1 are written one lower with a leading minus: year 0 prints as -0001 and
        /// year -1 as -0002, which undoes the string constructor's year++. Padding to four digits
        /// makes year 5 print as 0005.
        /// </summary>
        private bool AppendYearShort(StringBuilder buffer) {
            if(year == UnknownYear) {
                return (false);
            }
            if(year < 1) {
                buffer.Append('-');
                int yr = (year - 1) * -1;
                buffer.Append(yr.ToString().PadLeft(4, '0'));
            } else {
                buffer.Append(year.ToString().PadLeft(4, '0'));
            }
            return (true);
        }

        private bool AppendSeconds(StringBuilder buffer) {
            if(seconds == UnknownSeconds) {
                return (false);
            }
            buffer.Append(':');
            buffer.Append(seconds.ToString().PadLeft(2, '0'));
            return (true);
        }

        private bool AppendMinutes(StringBuilder buffer) {
            if(minutes == UnknownMinutes) {
                return (false);
            }
            buffer.Append(':');
            buffer.Append(minutes.ToString().PadLeft(2, '0'));
            return (true);
        }

        /// <summary>
        /// Hours get no prefix, so the 'T' that ToString inserts is their only separator.
        /// </summary>
        private bool AppendHours(StringBuilder buffer) {
            if(hours == UnknownHours) {
                return (false);
            }
            buffer.Append(hours.ToString().PadLeft(2, '0'));
            return (true);
        }

        private bool AppendDay(StringBuilder buffer) {
            if(day == UnknownDay) {
                return (false);
            }
            buffer.Append('-');
            buffer.Append(day.ToString().PadLeft(2, '0'));
            return (true);
        }

        private bool AppendMonth(StringBuilder buffer) {
            if(month == UnknownMonth) {
                return (false);
            }
            buffer.Append('-');
            buffer.Append(month.ToString().PadLeft(2, '0'));
            return (true);
        }

        /// <summary>
        /// Follows the same year rule as AppendYearShort; the readable and condensed formats differ
        /// only in their separators.
        /// </summary>
        private bool AppendYear(StringBuilder buffer) {
            if(year == UnknownYear) {
                return (false);
            }
            if(year < 1) {
                buffer.Append('-');
                int yr = (year - 1) * -1;
                buffer.Append(yr.ToString().PadLeft(4, '0'));
            } else {
                buffer.Append(year.ToString().PadLeft(4, '0'));
            }
            return (true);
        }

        /// <summary>
        /// The long helpers write the label, the number without padding, and ", "; ToString trims
        /// the last separator.
        /// </summary>
        private bool AppendSecondsLong(StringBuilder buffer) {
            if(seconds == UnknownSeconds) {
                return false;
            }
            buffer.Append(secondsString);
            buffer.Append(seconds);
            buffer.Append(',');
            buffer.Append(' ');
            return true;
        }

        private bool AppendMinutesLong(StringBuilder buffer) {
            if(minutes == UnknownMinutes) {
                return false;
            }
            buffer.Append(minutesString);
            buffer.Append(minutes);
            buffer.Append(',');
            buffer.Append(' ');
            return true;
        }

        private bool AppendHoursLong(StringBuilder buffer) {
            if(hours == UnknownHours) {
                return false;
            }
            buffer.Append(hoursString);
            buffer.Append(hours);
            buffer.Append(',');
            buffer.Append(' ');
            return true;
        }

        private bool AppendDayLong(StringBuilder buffer) {
            if(day == UnknownDay) {
                return false;
            }
            buffer.Append(dayString);
            buffer.Append(day);
            buffer.Append(',');
            buffer.Append(' ');
            return true;
        }

        /// <summary>
        /// A month of 0 returns before this point, and the names table keeps index 0 for the
        /// unknown month, so month 1 maps to January.
        /// </summary>
        private bool AppendMonthLong(StringBuilder buffer) {
            if(month == UnknownMonth) {
                return false;
            }
            buffer.Append(monthString);
            buffer.Append(Date.months[month]);
            buffer.Append(',');
            buffer.Append(' ');
            return true;
        }

        private bool AppendYearLong(StringBuilder buffer) {
            if(year == UnknownYear) {
                return false;
            }
            buffer.Append(yearString);
            buffer.Append(year);
            buffer.Append(',');
            buffer.Append(' ');
            return true;
        }

        /// <summary>
        /// Zero parts are left out and numbers are written without padding, so 5 seconds prints as
        /// 5S.
        /// </summary>
        private bool AppendSecondsDuration(StringBuilder buffer) {
            if((seconds == Date.UnknownSeconds) || (seconds == 0))
            {
                return false;
            }
            buffer.Append(seconds);
            buffer.Append(Date.SecondsChar);
            return true;
        }

        /// <summary>
        /// UnknownSeconds has the same value as UnknownMinutes, so this test matches the minutes
        /// marker.
        /// </summary>
        private bool AppendMinutesDuration(StringBuilder buffer) {
            if((minutes == Date.UnknownSeconds) || (minutes == 0))
            {
                return false;
            }
            buffer.Append(minutes);
            buffer.Append(Date.MinutesChar);
            return true;
        }

        private bool AppendHoursDuration(StringBuilder buffer) {
            if((hours == Date.UnknownSeconds) || hours == 0) {
                return false;
            }
            buffer.Append(hours);
            buffer.Append(Date.HoursChar);
            return true;
        }

        private bool AppendDayDuration(StringBuilder buffer) {
            if((day == Date.UnknownDay) || day == 0) {
                return false;
            }
            buffer.Append(day);
            buffer.Append(Date.DayChar);
            return true;
        }

        private bool AppendMonthDuration(StringBuilder buffer) {
            if((month == Date.UnknownMonth) || month == 0) {
                return false;
            }
            buffer.Append(month);
            buffer.Append(Date.MonthChar);
            return true;
        }

        /// <summary>
        /// A negative duration year is written with its minus sign, as in -2Y, which the duration
        /// regex also accepts.
        /// </summary>
        private bool AppendYearDuration(StringBuilder buffer) {
            if((year == Date.UnknownYear) || year == 0) {
                return false;
            }
            buffer.Append(year);
            buffer.Append(Date.YearChar);
            return true;
        }
        #endregion
        #endregion

        #region Private Constants
        // General
        private const double monthsYear = 12;
        /// <summary>
        /// These are average lengths: 365.25 days per year and 365.25 / 12 = 30.4375 days per
        /// month.
        /// </summary>
        private const double daysYear = 365.25;
        private const double daysMonth = 30.4375;
        private const double daysWeek = 7;
        private const double hoursDay = 24;
        private const double minutesHour = 60;
        private const double secondsMinute = 60;
        private const double minutesDay = 1440;

        /// <summary>
        /// 31557600 = 365.25 × 86400 and 2629800 = 30.4375 × 86400. GetHash and the seconds
        /// constructor both use these values, which is what lets a seconds count map back to parts.
        /// </summary>
        private const double secondsYear = 31557600;
        private const double secondsMonth = 2629800;
        private const double secondsWeek = 604800;
        private const double secondsDay = 86400;
        private const double secondsHour = 3600;

        // seconds
        private const sbyte minSeconds = 0;
        private const sbyte maxSeconds = 59;
        private const double minSecondsDouble = 0;
        private const double maxSecondsDouble = 59;
        /// <summary>
        /// The double markers mirror the sbyte markers so that the double checks accept the same
        /// unknown values.
        /// </summary>
        private const double unknownSecondsDouble = -128;
        private const int padSeconds = 2;
        private const string secondsString = "Seconds=";
        // minutes 
        private const sbyte minMinutes = 0;
        private const sbyte maxMinutes = 59;
        private const double minMinutesDouble = 0;
        private const double maxMinutesDouble = 59;
        private const double unknownMinutesDouble = -128;
        private const int padMinutes = 2;
        private const string minutesString = "Minutes=";

        // hours
        private const sbyte minHours = 0;
        private const sbyte maxHours = 23;
        private const double minHoursDouble = 0;
        private const double maxHoursDouble = 23;
        private const double unknownHoursDouble = -128;
        private const int padHours = 2;

        private const string hoursString = "Hours=";

        // day
        private const sbyte minDay = 1;
        private const sbyte maxDay = 31;
        private const double minDayDouble = 1;
        private const double maxDayDouble = 31;
        private const double unknownDayDouble = 0;
        private const int padDay = 2;
        private const string dayString = "Day=";

        // month
        private const sbyte minMonth = 1;
        private const sbyte maxMonth = 12;
        private const double minMonthDouble = 1;
        private const double maxMonthDouble = 12;
        private const double unknownMonthDouble = 0;
        private const int padMonth = 2;
        private const string monthString = "Month=";

        // year
        private const double unknownYearDouble = -32768;
        private const int padYear = 4;
        private const string yearString = "Year=";
        #endregion

        #region Private Static Fields

        /// <summary>
        /// Matches a four-digit year with an optional minus, then an optional month and day, each
        /// after an optional '-' or '.', then an optional time after 'T' or a space, with optional
        /// ':' between its parts. Seconds need minutes and minutes need hours. A trailing '/'
        /// followed by 4 to 25 more characters is accepted but not captured. No case-insensitive
        /// option is set, so a lowercase 't' is not a separator.
        /// </summary>
        private static readonly Regex iso8601DateExp = new Regex(@"^(?<year>-?\d\d\d\d)([" + Date.isoDateSeperator + Date.isoDateSeperatorAlternate + "]?(?<month>\\d\\d)([" + Date.isoDateSeperator + Date.isoDateSeperatorAlternate + "]?(?<day>\\d\\d))?)?([" + Date.isoDateTimeSeperator + Date.spaceChar + "](?<hour>\\d\\d)(" + Date.isoTimeSeperator +
                "?(?<minute>\\d\\d)(" + Date.isoTimeSeperator + "?(?<second>\\d\\d))?)?)?(/.{4,25})?$", RegexOptions.Compiled);

        /// <summary>
        /// The year may be negative and have 1 to 4 digits. Month, day, hours, minutes and seconds
        /// take 1 or 2 digits, and the time fields need the 'T'.
        /// </summary>
        private static readonly Regex iso8601DurationExp = new Regex(@"^[Pp]((?<year>-?\d{1,4})" + Date.YearChar + ")?((?<month>\\d\\d?)" + Date.MonthChar + ")?((?<day>\\d\\d?)" + Date.DayChar + ")?(" + Date.isoDateTimeSeperator +
            "((?<hour>\\d\\d?)" + Date.HoursChar + ")?((?<minute>\\d\\d?)" + Date.MinutesChar + ")?((?<second>\\d\\d?)" + Date.SecondsChar + ")?)?$", RegexOptions.Compiled);

        /// <summary>
        /// Index 0 fills the slot of the unknown month so that month numbers index the names
        /// directly.
        /// </summary>
        private static readonly string[] months = new string[] { "Unknown", "January", "February", "March", "April", "May", "June", "July", "August", "September", "October", "November", "December" };
        #endregion

        #region Private Constants
        private const char isoDateSeperator = '-';
        private const char isoDateSeperatorAlternate = '.';
        private const char isoTimeSeperator = ':';
        private const char isoDateTimeSeperator = 'T';
        private const char isoPeriodChar = 'P';
        private const char padChar = '0';
        private const char spaceChar = ' ';
        private const char minusChar = '-';
        private const char commaChar = ',';
        /// <summary>
        /// Static initializers run in text order, so minYearDouble and maxYearDouble read the
        /// values set just above them; maxYear takes the current year when the type is initialized.
        /// </summary>
        private static short minYear = 1000;
        private static short maxYear = (short)DateTime.Now.Year;
        private static double minYearDouble = (double)minYear;
        private static double maxYearDouble = (double)maxYear;
        #endregion

        #region Private Instance Fields

        /// <summary>
        /// A default Date, from new Date() or default, has every field at 0. Only month and day
        /// then read as unknown: year 0 and time 00:00:00 count as known values.
        /// </summary>
        private bool isDuration;
        private sbyte seconds;
        private sbyte minutes;
        private sbyte hours;
        private sbyte day;
        private sbyte month;
        private short year;
        #endregion
    }
}
