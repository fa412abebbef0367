/*
 * Tests ReadAttributeValHelper on two nested classes. One holds constants with Description
 * attributes, and one has an attributed property with a default value. The tests check lookup of a
 * description by value in static and instance modes, and listing of names, where attribute values
 * replace names. They also check whether unattributed properties are dropped and how a property
 * predicate filters.
 */
using System.ComponentModel;
using PrisaLia.Util.Common;

namespace PrisaLia.Util.Tests;

/// <summary>
/// 反射工具类测试
/// </summary>
public class ReadAttributeValHelperTests
{
    /// <summary>
    /// 常量类：静态成员的值-描述
    /// </summary>
    [Fact]
    public void GetDescriptionByValue_Static_FindsDescriptionOrNull()
    {
        // "1" matches the Enabled constant, while "9" and the empty string match no constant and
        // yield null.
        Assert.Equal("启用", ReadAttributeValHelper.GetDescriptionByValue<StatusConst, DescriptionAttribute>("1", a => a.Description, isStatic: true));
        Assert.Null(ReadAttributeValHelper.GetDescriptionByValue<StatusConst, DescriptionAttribute>("9", a => a.Description, isStatic: true));
        Assert.Null(ReadAttributeValHelper.GetDescriptionByValue<StatusConst, DescriptionAttribute>("", a => a.Description, isStatic: true));
    }

    /// <summary>
    /// 实例类：属性默认值-描述（先按静态取不影响实例）
    /// </summary>
    [Fact]
    public void GetDescriptionByValue_Instance_UsesDefaultValues()
    {
        // Model has no static members carrying the value, so static mode finds nothing even though
        // Name defaults to "n".
        Assert.Null(ReadAttributeValHelper.GetDescriptionByValue<Model, DescriptionAttribute>("n", a => a.Description, isStatic: true));
        // Instance mode compares against property default values, and Name's default "n" matches.
        Assert.Equal("名称", ReadAttributeValHelper.GetDescriptionByValue<Model, DescriptionAttribute>("n", a => a.Description));
    }

    /// <summary>
    /// 属性名或特性值（先无值选择器）；无特性屏蔽；属性选择器
    /// </summary>
    [Fact]
    public void GetPropOrAttributeNames_AttributeOrNameSkipAndPredicate()
    {
        // Without a value selector, plain property names are returned in declaration order, even
        // where an attribute exists.
        Assert.Equal(new List<string> { "Name", "Age" }, ReadAttributeValHelper.GetPropOrAttributeNames<Model, DescriptionAttribute>());
        Assert.Equal(new List<string> { "名称", "Age" }, ReadAttributeValHelper.GetPropOrAttributeNames<Model, DescriptionAttribute>(valSelector: a => a.Description));
        // skipIfNoAttr drops Age, because it has no Description.
        Assert.Equal(new List<string> { "名称" }, ReadAttributeValHelper.GetPropOrAttributeNames<Model, DescriptionAttribute>(valSelector: a => a.Description, skipIfNoAttr: true));
        // The first argument filters properties, keeping only Age, which has no attribute and so
        // falls back to its name.
        Assert.Equal(new List<string> { "Age" }, ReadAttributeValHelper.GetPropOrAttributeNames<Model, DescriptionAttribute>(p => p.Name == "Age", a => a.Description));
    }

    // ========================= Private Methods =========================
    /// <summary>
    /// 常量类
    /// </summary>
    private class StatusConst
    {
        [Description("启用")]
        public const string Enabled = "1";
        [Description("停用")]
        public const string Disabled = "0";
    }

    /// <summary>
    /// 实例模型
    /// </summary>
    private class Model
    {
        [Description("名称")]
        public string Name { get; set; } = "n";
        public int Age { get; set; }
    }
}
