/*
 * Saves a control to JSON, and loads JSON back into a control that already exists, by reflection
 * over public members. Write walks the members, recursing into nested controls and lists of
 * controls. Read mirrors it, filling nested controls and lists before it sets plain values, then
 * calls OnDeserialized. Members come from each class between Control and the concrete type, base
 * class first; JsonIgnore excludes a member.
 */
using Common;
using Newtonsoft.Json;
using Newtonsoft.Json.Linq;
using System;
using System.Collections;
using System.Collections.Generic;
using System.Linq;
using System.Reflection;
using UICommon._3dpControl;

namespace UICommon.Serialize
{
    public class DefaultValueClassAttribute : Attribute
    {
    }

    /// <summary>
    /// 保存和加载控件自身类中声明的公有字段和可读写属性
    /// </summary>
    public static class ControlSerializer
    {
        public static string Serialize(Control control) => Write(control).ToString();

        /// <summary>
        /// 填充已创建的控件：先嵌套控件和控件列表，再按声明顺序填充普通值
        /// </summary>
        public static void Deserialize(Control control, string json) => Read(control, JObject.Parse(json));

        private static JObject Write(Control control)
        {
            // Runs before any member is read, so a control can bring fields up to date before they
            // are saved.
            control.OnSerialize();
            var json = new JObject();
            foreach (var member in GetMembers(control))
            {
                var value = GetValue(member, control);
                // Nested controls become objects and lists of controls become arrays, each through
                // Write again, so their OnSerialize runs too. Any other value takes Json.NET's
                // default conversion.
                json[member.Name] = value is Control nested ? Write(nested)
                    : value is IEnumerable<Control> list ? new JArray(list.Select(Write))
                    : JToken.FromObject(value);
            }
            return json;
        }

        private static void Read(Control control, JObject json)
        {
            var plainMembers = new List<MemberInfo>();
            // Members absent from the JSON are skipped and keep their current values.
            foreach (var member in GetMembers(control).Where(member => json[member.Name] != null))
            {
                var value = GetValue(member, control);
                // Read into the instance already held, not replaced, so the member must already
                // hold a control.
                if (value is Control nested)
                {
                    Read(nested, (JObject)json[member.Name]);
                }
                else if (value is IEnumerable<Control>)
                {
                    var array = (JArray)json[member.Name];
                    // The held list must implement IList unless the control supplies one. Only
                    // min(saved, current) entries are read: three saved pages read into a one-item
                    // list fill just the first item.
                    var list = (control as IListNestedControlDeserialize)?.OnListNestedControlDeserialize(GetMemberType(member), member.Name, value, array.Count, array) ?? (IList)value;
                    for (int i = 0; i < Math.Min(array.Count, list.Count); i++)
                    {
                        Read((Control)list[i], (JObject)array[i]);
                    }
                }
                else
                {
                    plainMembers.Add(member);
                }
            }

            foreach (var member in plainMembers)
            {
                var value = json[member.Name].ToObject(GetMemberType(member));
                (member as FieldInfo)?.SetValue(control, value);
                (member as PropertyInfo)?.SetValue(control, value);
            }
            // Runs after the nested controls' own OnDeserialized, since their Read calls finish
            // first.
            control.OnDeserialized();
        }

        private static IEnumerable<MemberInfo> GetMembers(Control control)
        {
            var types = new List<Type>();
            // Stops at Control, so members declared on Control itself, such as IsInternalControl,
            // are never saved. A bare Control yields no members.
            for (var type = control.GetType(); type != typeof(Control); type = type.BaseType)
            {
                types.Insert(0, type);
            }

            const BindingFlags flags = BindingFlags.Public | BindingFlags.Instance | BindingFlags.DeclaredOnly;
            // Public fields come before properties within each class. A property counts only if it
            // has both a getter and a setter.
            return types.SelectMany(type => type.GetFields(flags).Cast<MemberInfo>().Concat(type.GetProperties(flags).Where(property => property.CanRead && property.CanWrite)))
                .Where(member => !member.IsDefined(typeof(JsonIgnoreAttribute)));
        }

        private static Type GetMemberType(MemberInfo member)
        {
            return (member as FieldInfo)?.FieldType ?? ((PropertyInfo)member).PropertyType;
        }

        private static object GetValue(MemberInfo member, Control control)
        {
            return member is FieldInfo field ? field.GetValue(control) : ((PropertyInfo)member).GetValue(control);
        }
    }
}
