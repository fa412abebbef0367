/*
 * Maps a value back to the public member of a type whose current value prints as that string, then
 * reads an attribute from that member; it also lists property names or attribute-derived strings
 * for a type. GetDescriptionByValue asks BuildMemberMap for a value-to-member map once per type
 * and static/instance mode and keeps it in _cacheValue. GetPropOrAttributeNames computes its list
 * once per argument combination and keeps it in _cacheProp. Neither cache is ever cleared, so
 * later changes to member values are not reflected.
 */
using System.Collections.Concurrent;
using System.Reflection;

namespace PrisaLia.Util.Common;

/// <summary>
/// 反射工具类
/// </summary>
public static class ReadAttributeValHelper
{
    /// <summary>
    /// 值-成员 映射缓存
    /// </summary>
    private static readonly ConcurrentDictionary<(Type, bool), Dictionary<string, MemberInfo>> _cacheValue = new ConcurrentDictionary<(Type, bool), Dictionary<string, MemberInfo>>();
    /// <summary>
    /// 属性名/特性值 缓存
    /// </summary>
    private static readonly ConcurrentDictionary<string, List<string>> _cacheProp = new ConcurrentDictionary<string, List<string>>();

    /// <summary>
    /// 获取 值-描述
    /// </summary>
    /// <typeparam name="T">类型</typeparam>
    /// <typeparam name="TAttr">属性特性</typeparam>
    /// <param name="value">值</param>
    /// <param name="propSelector">属性选择器</param>
    /// <param name="isStatic">true=静态 false=实例</param>
    /// <returns></returns>
    public static string? GetDescriptionByValue<T, TAttr>(string value, Func<TAttr, string> propSelector, bool isStatic = false) where T : class where TAttr : Attribute
    {
        if (string.IsNullOrEmpty(value))
        {
            return null;
        }
        //构建当前'类型'的映射表
        var dict = _cacheValue.GetOrAdd((typeof(T), isStatic), key => BuildMemberMap(key.Item1, key.Item2));
        // Lookup is ordinal and case-sensitive, because the map uses the default string comparer.
        if (dict.TryGetValue(value, out var member))
        {
            var attr = member.GetCustomAttribute<TAttr>();
            if (attr is not null)
            {
                // A member that holds the value but lacks TAttr yields null, not its name.
                return propSelector(attr);
            }
        }
        return null;
    }

    /// <summary>
    /// 获取 标记特性(同属性名)
    /// </summary>
    /// <typeparam name="T">类型</typeparam>
    /// <typeparam name="TAttr">特性</typeparam>
    /// <param name="predicate">属性选择器</param>
    /// <param name="valSelector">值选择器</param>
    /// <param name="skipIfNoAttr">true=无特性屏蔽</param>
    /// <returns></returns>
    public static List<string> GetPropOrAttributeNames<T, TAttr>(Func<PropertyInfo, bool>? predicate = null, Func<TAttr, string>? valSelector = null, bool skipIfNoAttr = false) where T : class where TAttr : Attribute
    {
        // The key joins the two type names, the names of the delegates' methods and the flag.
        // Every caller with the same combination gets the same stored List instance back.
        var key = $"{typeof(T).FullName}_{typeof(TAttr).FullName}_{predicate?.Method.Name}_{valSelector?.Method.Name}_{skipIfNoAttr}";
        return _cacheProp.GetOrAdd(key, _ =>
        {
            var props = typeof(T).GetProperties();
            var selectedProps = predicate is null ? props : props.Where(predicate);
            var list = new List<string>();
            foreach (var p in selectedProps)
            {
                var attr = p.GetCustomAttribute<TAttr>();
                // Without valSelector the attribute is ignored and only property names are added.
                // If skipIfNoAttr is also true, the result is an empty list.
                if (attr is not null && valSelector is not null)
                {
                    list.Add(valSelector(attr));
                }
                else if (!skipIfNoAttr)
                {
                    list.Add(p.Name);
                }
            }
            return list;
        });
    }

    // ========================= Private Methods =========================
    /// <summary>
    /// 构建反射关系
    /// </summary>
    /// <param name="type">类型</param>
    /// <param name="isStatic">是否静态</param>
    /// <returns></returns>
    private static Dictionary<string, MemberInfo> BuildMemberMap(Type type, bool isStatic)
    {
        var dict = new Dictionary<string, MemberInfo>();
        // Stays null for static members, where GetValue needs no target.
        object? instance = null;
        BindingFlags flags = BindingFlags.Public;
        if (isStatic)
        {
            flags |= BindingFlags.Static;
        }
        else
        {
            flags |= BindingFlags.Instance;
            try
            {
                // Instance mode reads values from a fresh instance, so only initializer and
                // constructor defaults are mapped.
                instance = Activator.CreateInstance(type);
            }
            catch
            {
                // A type without a public parameterless constructor gets an empty map, and that
                // empty map is cached.
                return dict; // 没有无参构造则直接返回空表
            }
        }

        // PropertyInfo - 值在左，反射对象在右
        foreach (var p in type.GetProperties(flags))
        {
            // Values are keyed by ToString(). For example, a property set to 5 is stored under
            // "5".
            var val = p.GetValue(instance)?.ToString();
            // The first member with a given value wins. Properties are scanned before fields, so a
            // property beats a field with an equal value.
            if (!string.IsNullOrEmpty(val) && !dict.ContainsKey(val))
                dict[val] = p;
        }

        // FieldInfo
        foreach (var f in type.GetFields(flags))
        {
            var val = f.GetValue(instance)?.ToString();
            if (!string.IsNullOrEmpty(val) && !dict.ContainsKey(val))
                dict[val] = f;
        }
        return dict;
    }
}
