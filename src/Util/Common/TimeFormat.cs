/*
 * Holds shared date/time format strings plus two helpers: one turns a duration in seconds into
 * day/hour/minute text, the other lists the months of a quarter.
 */
namespace PrisaLia.Util.Common;

/// <summary>
/// 时间格式常量（统一规范）
/// </summary>
public static class TimeFormat
{
    /// <summary>通用日期时间格式：2024-06-29 16:30:55</summary>
    public const string CURRENCY = "yyyy-MM-dd HH:mm:ss";
    /// <summary>带毫秒的日期时间格式：2024-06-29 16:30:55.123</summary>
    public const string CURRENCYMS = "yyyy-MM-dd HH:mm:ss.fff";
    /// <summary>通用无时间格式：2024-06-29</summary>
    public const string CURRENCYPREFIX = "yyyy-MM-dd";
    /// <summary>通用时间格式：16:30:55</summary>
    public const string CURRENCYSUFFIX = "HH:mm:ss";

    /// <summary>
    /// 有效期计算
    /// </summary>
    /// <param name="timeVal">存储的是秒数</param>
    /// <returns>X天X时X分</returns>
    public static string TimeValid(long timeVal)
    {
        string strformat = string.Empty;
        // Leftover seconds are dropped. For example, 90061 gives day 1, hour 1, minute 1, which
        // renders as "1天1时1分".
        int day = (int)timeVal / 3600 / 24;
        int hour = (int)(timeVal % 86400) / 3600;
        int minute = (int)(timeVal % 86400) % 3600 / 60;
        if (day > 0)
        {
            strformat += $"{day}天";
        }
        if (hour > 0)
        {
            strformat += $"{hour}时";
        }
        if (minute > 0)
        {
            strformat += $"{minute}分";
        }
        else if (day <= 0 && hour <= 0)
        {
            strformat += "小于1分钟";
        }
        return strformat;
    }

    /// <summary>
    /// 得到季度所含的月份
    /// </summary>
    /// <param name="que">季度</param>
    /// <returns></returns>
    public static List<int> QuarterChangMonth(int que)
    {
        // The first month is 3·que−2, so que 3 yields 7, 8 and 9.
        int firstMonth = que * 3 - 2;
        List<int> months = new List<int>();
        for (int i = 0; i < 3; i++)
        {
            months.Add(firstMonth + i);
        }
        return months;
    }
}
