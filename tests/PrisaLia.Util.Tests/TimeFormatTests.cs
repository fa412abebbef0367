/*
 * Tests TimeFormat's duration text and its mapping from a quarter to its months.
 */
using PrisaLia.Util.Common;

namespace PrisaLia.Util.Tests;

/// <summary>
/// 时间格式测试
/// </summary>
public class TimeFormatTests
{
    /// <summary>
    /// 有效期：天时分、整小时、小于1分钟
    /// </summary>
    [Theory]
    [InlineData(90061, "1天1时1分")]
    [InlineData(7200, "2时")]
    [InlineData(59, "小于1分钟")]
    public void TimeValid_FormatsDaysHoursMinutes(long seconds, string expected)
    {
        // For example, 90061 = 86400 + 3600 + 61 gives one day, one hour and one minute, with the
        // leftover second dropped. 7200 shows hours only.
        Assert.Equal(expected, TimeFormat.TimeValid(seconds));
    }

    /// <summary>
    /// 季度所含月份
    /// </summary>
    [Fact]
    public void QuarterChangMonth_ReturnsThreeMonths()
    {
        Assert.Equal(new List<int> { 4, 5, 6 }, TimeFormat.QuarterChangMonth(2));
    }
}
