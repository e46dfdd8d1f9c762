using System;
using System.Globalization;
using Newtonsoft.Json.Linq;
using QuaviNia.XTime.SportAnalyse.Enum;

namespace QuaviNia.XTime.SportAnalyse.Helper
{
    /// <summary>
    /// 赛事帮助类
    /// </summary>
    public class MatchHelper
    {
        /// <summary>
        /// The MatchDay bounds (inclusive) of one local day: the day given (yyyy-MM-dd or yyyyMMdd), else the day the
        /// issue number starts with (yyyyMMdd...); nothing given gives no bound.
        /// </summary>
        public (decimal, decimal) GetIssueTennatDayRange(string issueTennatId, string issueTennatDay)
        {
            string day = !string.IsNullOrWhiteSpace(issueTennatDay) ? issueTennatDay.Trim()
                : !string.IsNullOrWhiteSpace(issueTennatId) && issueTennatId.Trim().Length >= 8 ? issueTennatId.Trim().Substring(0, 8)
                : null;
            if (day == null
                || !DateTime.TryParseExact(day, new[] { "yyyy-MM-dd", "yyyyMMdd", "yyyy/MM/dd" }, CultureInfo.InvariantCulture, DateTimeStyles.None, out DateTime date))
            {
                return (decimal.MinValue, decimal.MaxValue);
            }

            long start = date.Date.Ticks - DateTime.UnixEpoch.Ticks;
            return (start, start + TimeSpan.TicksPerDay - 1);
        }

        /// <summary>
        /// The play a match's result text belongs to: a handicap result (its text names 让) is RQSF, any other SPF.
        /// </summary>
        public MatcheType GetMatchType(string matchResult)
        {
            return matchResult != null && matchResult.Contains('让') ? MatcheType.RQSF : MatcheType.SPF;
        }

        /// <summary>
        /// The statistics kept in a match's MoreInfo JSON (null when it holds none).
        /// </summary>
        public object LoadStatisticalData(string moreInfo)
        {
            if (string.IsNullOrWhiteSpace(moreInfo))
            {
                return null;
            }

            JToken data = JToken.Parse(moreInfo);
            return data.Type == JTokenType.Null ? null : data;
        }
    }
}
