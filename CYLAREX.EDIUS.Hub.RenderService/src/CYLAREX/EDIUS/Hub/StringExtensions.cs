using System.Text.RegularExpressions;

namespace CYLAREX.EDIUS.Hub
{
    public static class StringExtensions
    {
        //根据通配符取得匹配
        public static bool Globbing(this string str, string pattern)
        {
            // Only * and ? act as wildcards, and everything else is escaped. For example "job*"
            // matches "JOB/42" because case is ignored, and Singleline lets * span newlines.
            return new Regex("^"
                + Regex.Escape(pattern).Replace(@"\*", ".*").Replace(@"\?", ".")
                + "$", RegexOptions.IgnoreCase | RegexOptions.Singleline).IsMatch(str);
        }

        /// <summary>
        /// Property name as the stored documents spell it: first letter lower case ("State" to
        /// "state").
        /// </summary>
        public static string ToCamelCase(this string str)
        {
            return string.IsNullOrEmpty(str) ? str : char.ToLowerInvariant(str[0]) + str.Substring(1);
        }
    }
}
