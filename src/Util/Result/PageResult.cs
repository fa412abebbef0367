namespace PrisaLia.Util.Result;

/// <summary>
/// 分页结果
/// </summary>
/// <typeparam name="T">行类型</typeparam>
public class PageResult<T>
{
    /// <summary>
    /// 构造分页结果
    /// </summary>
    /// <param name="total">总数</param>
    /// <param name="rows">行数据</param>
    public PageResult(long total, List<T> rows)
    {
        // Nothing ties Total to Rows.Count, and rows is stored as passed.
        Total = total;
        Rows = rows;
    }

    /// <summary>
    /// 总数
    /// </summary>
    public long Total { get; }
    /// <summary>
    /// 行数据
    /// </summary>
    public List<T> Rows { get; }
}
