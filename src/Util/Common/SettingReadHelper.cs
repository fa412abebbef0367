/*
 * Reads '|'-separated value lists from an XML file by looking up items/child elements whose key
 * attribute matches. Results are cached per file and key in _setCache. A file watcher drops every
 * cached entry for a file when that file changes, so the next call reads it again.
 * GetConfigModelList builds on GetConfigList and numbers each entry from 1 inside a PageResult.
 */
using System.Collections.Concurrent;
using System.IO;
using System.Xml;
using PrisaLia.Util.Result;

namespace PrisaLia.Util.Common;

/// <summary>
/// 配置文件，读取
/// </summary>
public static class SettingReadHelper
{
    /// <summary>
    /// 配置缓存
    /// </summary>
    private static readonly ConcurrentDictionary<string, List<string>> _setCache = new ConcurrentDictionary<string, List<string>>(StringComparer.OrdinalIgnoreCase);
    /// <summary>
    /// 配置文件监听
    /// </summary>
    private static readonly ConcurrentDictionary<string, FileSystemWatcher> _watchers = new ConcurrentDictionary<string, FileSystemWatcher>(StringComparer.OrdinalIgnoreCase);

    /// <summary>
    /// 获取子系统-机型配置
    /// </summary>
    /// <param name="key">配置键名</param>
    /// <param name="rootPath">根目录</param>
    /// <param name="configPath">配置文件路径</param>
    /// <returns>配置</returns>
    public static List<string> GetConfigList(string key, string rootPath, string configPath = "/ConfigFile/Setting.xml")
    {
        if (string.IsNullOrWhiteSpace(key))
        {
            return new List<string>();
        }

        //组合绝对路径
        string filePath = FileHelper.GetAbsolutePath(rootPath, configPath);

        //注册 文件监听
        FileWatchHelper.RegisterFileWatcher(filePath, (changedFilePath) =>
        {
            ClearCacheByFile(changedFilePath);
        });

        //缓存 Cache
        var cacheKey = "set-" + filePath + "-" + key;
        // The check and the store are not one atomic step, so two concurrent misses may both read
        // the XML. The last write wins.
        if (_setCache.TryGetValue(cacheKey, out var cachedVal))
        {
            return cachedVal;
        }
        //读 Xml
        var result = ReadFromXml(filePath, key);
        // Empty results, such as those from a missing file, are cached too, and they stay cached
        // until the watcher reports a change.
        _setCache[cacheKey] = result;
        return result;
    }

    /// <summary>
    /// 读取数据，返回的列表
    /// </summary>
    /// <param name="key">配置键名</param>
    /// <param name="rootPath">根目录</param>
    /// <param name="configPath">配置文件路径</param>
    /// <returns>配置</returns>
    public static PageResult<ConfigHanddleModel> GetConfigModelList(string key, string rootPath, string configPath = "/ConfigFile/Setting.xml")
    {
        var rows = GetConfigList(key, rootPath, configPath);
        List<ConfigHanddleModel> modelList = new List<ConfigHanddleModel>();
        for (int i = 0; i < rows.Count; i++)
        {
            // Ids follow list order, so ["A","B"] becomes {1,"A"} and {2,"B"}.
            modelList.Add(new ConfigHanddleModel { ConfigId = i + 1, ConfigName = rows[i] });
        }
        return new PageResult<ConfigHanddleModel>(modelList.Count, modelList);
    }

    // ========================= Private Methods =========================
    /// <summary>
    /// 读Xml
    /// </summary>
    /// <param name="xmlPath">文件路径</param>
    /// <param name="key">配置键名</param>
    /// <returns>建值</returns>
    private static List<string> ReadFromXml(string xmlPath, string key)
    {
        if (!File.Exists(xmlPath))
        {
            return new List<string>();
        }
        var doc = new XmlDocument();
        try
        {
            doc.Load(xmlPath);
            // Takes the first child element named items under the root element.
            var itemsNode = doc.DocumentElement?["items"];
            if (itemsNode is null)
            {
                return new List<string>();
            }

            foreach (XmlNode node in itemsNode.ChildNodes)
            {
                if (node.NodeType == XmlNodeType.Comment)
                {
                    continue;
                }
                // The key comparison ignores case and the first match returns. Children without a
                // key attribute compare null and are skipped.
                if (string.Equals(node.Attributes?["key"]?.Value, key, StringComparison.OrdinalIgnoreCase))
                {
                    // A missing value attribute passes an empty string to the splitter.
                    return HanddleStringClass.HandleStringSplit(node.Attributes?["value"]?.InnerText ?? string.Empty, '|');
                }
            }
        }
        catch
        {

        }
        // Reached when no child matches, and also when loading or parsing throws, since the catch
        // swallows the error.
        return new List<string>();
    }
    /// <summary>
    /// 清理缓存
    /// </summary>
    /// <param name="changedFilePath">配置文件路径</param>
    private static void ClearCacheByFile(string changedFilePath)
    {
        // ToList snapshots the matching keys before removal. Matching is by substring, so keys of
        // any file whose path contains changedFilePath are cleared too.
        foreach (var k in _setCache.Keys.Where(k => k.Contains(changedFilePath)).ToList())
        {
            _setCache.TryRemove(k, out _);
        }
    }

}

/// <summary>
/// 配置实体
/// </summary>
public class ConfigHanddleModel
{
    /// <summary>
    /// 主键Id
    /// </summary>
    public int ConfigId { get; set; }
    /// <summary>
    /// 配置名称
    /// </summary>
    public string ConfigName { get; set; } = string.Empty;
}
