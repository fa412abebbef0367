namespace PrisaLia.Util.Common;

/// <summary>
/// 字符串处理类
/// </summary>
public static class HanddleStringClass
{
    /// <summary>
    /// 按分隔符拆分，去除首尾空白与空项
    /// </summary>
    /// <param name="value">字符串</param>
    /// <param name="separator">分隔符</param>
    /// <returns>拆分结果</returns>
    public static List<string> HandleStringSplit(string value, char separator)
    {
        // Entries are trimmed before empty ones are removed, so " a | b ||" with '|' gives a and
        // b.
        return value.Split(separator, StringSplitOptions.RemoveEmptyEntries | StringSplitOptions.TrimEntries).ToList();
    }
}
