/*
 * Static date helpers: epoch milliseconds and seconds from UTC ticks, exact-format parsing with
 * the current culture, and a cached start of today.
 */
using System;
using System.Globalization;

namespace ValleTra
{
    public class DateUtil
    {
        public static DateTime BeginOfToday
        {
            get { 
                // default(DateTime) has zero ticks, marking the value unset; it is computed from
                // local time on the first read and kept afterwards.
                if (_beginOfTodayValue.Ticks == 0) {
                    var current = DateTime.Now;
                    _beginOfTodayValue = new DateTime(current.Year, current.Month, current.Day);
                }
                return _beginOfTodayValue;
            }
        }

        public static long TimeMillisFrom1970(){
            // Ticks are 100 ns, so dividing by 10000 gives milliseconds.
            return (DateTime.UtcNow.Ticks - _1970Jan1Seconds)/10000;
        }

        public static long TimeSecondsFrom1970(){
            return TimeMillisFrom1970() / 1000;
        }

        public static DateTime Parse(string time, string format) {
            DateTime res;
            TryParse(time, format, out res);

            // Holds DateTime.MinValue when the string does not match the format.
            return res;
        }

        public static bool TryParse(string time, string format, out DateTime parsedTime) {
            return DateTime.TryParseExact(time, format, DateTimeFormatInfo.CurrentInfo, DateTimeStyles.None, out parsedTime);
        }

        public static long TimeSecondsFrom1970(string time, string format)
        {
            DateTime t;
            if(!TryParse(time, format, out t)) {
                // A string that does not parse yields the current time rather than an error; the
                // parsed value is treated as local and converted to UTC.
                t = DateTime.Now;
            }

            var ticks = (t.ToUniversalTime().Ticks-_1970Jan1Seconds)/10000;

            return ticks/1000;
        }
        
        static long _1970Jan1Seconds = new DateTime(1970, 1, 1, 0, 0, 0, DateTimeKind.Utc).Ticks;
        static DateTime _beginOfTodayValue = default(DateTime);
    }
}
