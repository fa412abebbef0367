namespace PrisaLia.Util.Common;

/// <summary>
/// 文件工具类
/// </summary>
public static class FileHelper
{
    /// <summary>
    /// 获取绝对路径，开头的 / 或 \ 表示从根目录起
    /// </summary>
    /// <param name="rootPath">根目录</param>
    /// <param name="path">相对路径</param>
    /// <returns>绝对路径</returns>
    public static string GetAbsolutePath(string rootPath, string path)
    {
        // Leading separators are trimmed so that Path.Combine does not treat path as rooted and
        // drop rootPath.
        return Path.GetFullPath(Path.Combine(rootPath, path.TrimStart('/', '\\')));
    }
}
