/*
 * Turns server time values into a local DateTime. The int overload takes Unix seconds. The string
 * overload tries plain digits as Unix seconds, then date text, and otherwise falls back to
 * DateTime.MinValue.
 */
using System;
using System.Globalization;

/// <summary>
/// 用户数据工具：服务器时间转本地时间
/// </summary>
public class UserDataManage : Singleton<UserDataManage>
{
    /// <summary>
    /// Unix时间戳（秒）转本地时间
    /// </summary>
    public DateTime GetDateTime(int timestamp)
    {
        return DateTimeOffset.FromUnixTimeSeconds(timestamp).LocalDateTime;
    }

    /// <summary>
    /// 服务器时间字符串转本地时间：全是数字时按Unix时间戳（秒），否则按日期（如"2020-09-01 12:00:00"）；
    /// 为空或无法识别时为DateTime.MinValue（按已过期算）
    /// </summary>
    public DateTime GetDateTime(string timestamp)
    {
        long seconds;
        // NumberStyles.None allows no sign or whitespace, so text like "-5" or " 12" falls through
        // to date parsing.
        if (long.TryParse(timestamp, NumberStyles.None, CultureInfo.InvariantCulture, out seconds))
        {
            return DateTimeOffset.FromUnixTimeSeconds(seconds).LocalDateTime;
        }
        DateTime date;
        if (DateTime.TryParse(timestamp, CultureInfo.InvariantCulture, DateTimeStyles.AssumeLocal, out date))
        {
            return date;
        }
        return DateTime.MinValue;
    }
}
