/*
 * Lets an enum member carry a string through an attribute, and reads that string back through
 * reflection.
 */
using System;
using System.Reflection;

namespace EHServiceUtility
{
    /// <summary>enum の各値に文字列を持たせる属性</summary>
    [AttributeUsage(AttributeTargets.Field, AllowMultiple = false)]
    public class StringValueAttribute : Attribute
    {
        /// <summary>文字列</summary>
        public string StringValue { get; }

        public StringValueAttribute(string value)
        {
            StringValue = value;
        }
    }

    /// <summary>属性の値を取得するユーティリティ</summary>
    public static class CommonAttribute
    {
        /// <summary>
        /// enum の値に付いた StringValue を取得する
        /// </summary>
        /// <param name="value">enum の値</param>
        /// <returns>StringValue の文字列 (属性がなければ null)</returns>
        public static string GetStringValue(this Enum value)
        {
            // The field is looked up by the value's name; a value with no named member, such as
            // (E)99, has "99" as its name, so no field is found and null is returned.
            var field = value.GetType().GetField(value.ToString());
            return field?.GetCustomAttribute<StringValueAttribute>(false)?.StringValue;
        }
    }
}
