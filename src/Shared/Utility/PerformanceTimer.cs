/*
 * Extends Stopwatch with formatting of the elapsed time in a chosen unit or as a
 * day:hour:minute:second string. Create and start a timer with StartNew, then call
 * GetDurationString, either while it runs or after Stop.
 */
using System;
using System.Diagnostics;

namespace Augmentation.Shared.Utility
{
    public class PerformanceTimer : System.Diagnostics.Stopwatch
    {
        /// <summary>
        /// Unit cases print a fractional total with four decimals, e.g. 1.5 s as Milliseconds gives
        /// "1500.0000 milliseconds". DHMS and DHMSI print components instead. Any other value
        /// throws ArgumentOutOfRangeException.
        /// </summary>
        public string GetDurationString( TimeType type )
        {
            TimeSpan ts = this.Elapsed;
            switch ( type )
            {
                case TimeType.Nanoseconds:
                    // TimeSpan counts in 100-nanosecond ticks, so this value is scaled up and is
                    // no finer than that tick.
                    return string.Format( "{0:0.0000} nanoseconds", ts.TotalSeconds * nanosecondsInSecond );

                case TimeType.Microseconds:
                    return string.Format( "{0:0.0000} microseconds", ts.TotalSeconds * microsecondsInSecond );

                case TimeType.Milliseconds:
                    return string.Format( "{0:0.0000} milliseconds", ts.TotalMilliseconds );

                case TimeType.Seconds:
                    return string.Format( "{0:0.0000} seconds", ts.TotalSeconds );

                case TimeType.Minutes:
                    return string.Format( "{0:0.0000} minutes", ts.TotalMinutes );

                case TimeType.Hours:
                    return string.Format( "{0:0.0000} hours", ts.TotalHours );

                case TimeType.Days:
                    return string.Format( "{0:0.0000} days", ts.TotalDays );

                case TimeType.Weeks:
                    return string.Format( "{0:0.0000} weeks", ts.TotalDays / 7d );

                // These are components, not totals. For example, 1 day 2 h 3 min 4.5 s gives
                // "01:02:03:04", and DHMSI gives "01:02:03:04.500".
                case TimeType.DHMS:
                    return string.Format( "{0:00}:{1:00}:{2:00}:{3:00}", ts.Days, ts.Hours, ts.Minutes, ts.Seconds );

                case TimeType.DHMSI:
                    return string.Format( "{0:00}:{1:00}:{2:00}:{3:00}.{4:000}", ts.Days, ts.Hours, ts.Minutes, ts.Seconds, ts.Milliseconds );
                default:
                    throw new ArgumentOutOfRangeException( string.Format( "type {0} is invalid", type.ToString() ) );
            }
        }   

        private const double microsecondsInSecond = 1000000.0;
        private const double nanosecondsInSecond = 1000000000.0;

        /// <summary>
        /// Shadows Stopwatch.StartNew so that the caller gets a PerformanceTimer and can reach
        /// GetDurationString.
        /// </summary>
        public static PerformanceTimer StartNew()
        {
            PerformanceTimer timer = new PerformanceTimer();
            timer.Start();
            return timer;
        }
    }
}
