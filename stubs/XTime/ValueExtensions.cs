// Stands in for the maker's value helpers imported through QuaviNia.XTime.Dtos (NotNullOrWhiteSpace, ToTimestamp, IsNullOrZero), which are not published.
using System;
using System.Globalization;
using Volo.Abp;

namespace QuaviNia.XTime.Dtos
{
    /// <summary>
    /// Checks and conversions of request values.
    /// </summary>
    public static class ValueExtensions
    {
        private static readonly string[] DayFormats = { "yyyy-MM-dd", "yyyyMMdd", "yyyy/MM/dd" };

        /// <summary>
        /// True when the text has something other than white space.
        /// </summary>
        public static bool NotNullOrWhiteSpace(this string value)
        {
            return !string.IsNullOrWhiteSpace(value);
        }

        /// <summary>
        /// Unix seconds of a local date ("yyyy-MM-dd", "yyyyMMdd") or date-time; a text with an offset is converted to local time first.
        /// </summary>
        /// <exception cref="UserFriendlyException">The text is not a date.</exception>
        public static long ToTimestamp(this string value)
        {
            var text = value?.Trim();
            if (!DateTime.TryParseExact(text, DayFormats, CultureInfo.InvariantCulture, DateTimeStyles.None, out var time)
                && !DateTime.TryParse(text, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out time)
                && !DateTime.TryParse(text, CultureInfo.CurrentCulture, DateTimeStyles.AssumeLocal, out time))
            {
                throw new UserFriendlyException($"'{value}' is not a date");
            }

            if (time.Kind == DateTimeKind.Utc)
            {
                time = time.ToLocalTime();
            }

            return new DateTimeOffset(DateTime.SpecifyKind(time, DateTimeKind.Local)).ToUnixTimeSeconds();
        }

        /// <summary>
        /// True for null and for zero.
        /// </summary>
        public static bool IsNullOrZero<T>(this T? value)
            where T : struct
        {
            return !value.HasValue || value.Value.Equals(default(T));
        }
    }
}
