/*
 * Tests SettingReadHelper against a temporary root directory holding a generated
 * ConfigFile/Setting.xml. They check key matching and splitting, empty results for unknown keys or
 * a missing file, rereading after the file is rewritten, and row numbering in the paged result.
 */
using PrisaLia.Util.Common;

namespace PrisaLia.Util.Tests;

/// <summary>
/// 配置读取测试
/// </summary>
public class SettingReadHelperTests
{
    /// <summary>
    /// 键名不分大小写；未知键、空键、缺文件返回空列表
    /// </summary>
    [Fact]
    public void GetConfigList_MatchesKeyAnyCase_EmptyOtherwise()
    {
        // " a | b ||" exercises trimming and removal of empty items, which should leave a and b.
        var root = WriteSetting(Directory.CreateTempSubdirectory().FullName, " a | b ||");
        Assert.Equal(new List<string> { "a", "b" }, SettingReadHelper.GetConfigList("MODELS", root));
        Assert.Empty(SettingReadHelper.GetConfigList("unknown", root));
        Assert.Empty(SettingReadHelper.GetConfigList("", root));
        // A fresh temporary directory has no settings file, so an empty list is expected rather
        // than an exception.
        Assert.Empty(SettingReadHelper.GetConfigList("models", Directory.CreateTempSubdirectory().FullName));
    }

    /// <summary>
    /// 改写文件后，读到新值
    /// </summary>
    [Fact]
    public async Task GetConfigList_AfterRewrite_ReturnsNewValues()
    {
        var root = WriteSetting(Directory.CreateTempSubdirectory().FullName, "a|b");
        Assert.Equal(new List<string> { "a", "b" }, SettingReadHelper.GetConfigList("models", root));
        WriteSetting(root, "c");
        // The new value may not be visible at once, so the test polls up to 50 times at 100 ms,
        // about 5 seconds, until one item appears.
        for (int i = 0; i < 50 && SettingReadHelper.GetConfigList("models", root).Count != 1; i++)
        {
            await Task.Delay(100);
        }
        Assert.Equal(new List<string> { "c" }, SettingReadHelper.GetConfigList("models", root));
    }

    /// <summary>
    /// ConfigId 从 1 起，Total 为行数
    /// </summary>
    [Fact]
    public void GetConfigModelList_NumbersRowsAndCounts()
    {
        var root = WriteSetting(Directory.CreateTempSubdirectory().FullName, "a|b");
        var result = SettingReadHelper.GetConfigModelList("models", root);
        Assert.Equal(2, result.Total);
        // ConfigId counts from 1, so "a|b" gives ids 1 and 2, and row index 1 holds "b".
        Assert.Equal(new[] { 1, 2 }, result.Rows.Select(r => r.ConfigId));
        Assert.Equal("b", result.Rows[1].ConfigName);
    }

    // ========================= Private Methods =========================
    /// <summary>
    /// 写 ConfigFile/Setting.xml
    /// </summary>
    private static string WriteSetting(string root, string value)
    {
        Directory.CreateDirectory(Path.Combine(root, "ConfigFile"));
        // The XML comment node sits before the add element, so the reader is also tested with
        // non-element nodes present.
        File.WriteAllText(Path.Combine(root, "ConfigFile", "Setting.xml"), $"<root><items><!-- 机型 --><add key=\"Models\" value=\"{value}\"/></items></root>");
        return root;
    }
}
