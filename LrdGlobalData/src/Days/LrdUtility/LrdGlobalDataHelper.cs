namespace Days.LrdUtility
{
    using System;
    using System.Collections.Generic;
    using System.Linq;
    using Days.LrdGlobalDataName;

    /// <summary>
    /// Groups values by parent key; each parent maps to a list of name/value tuples, one tuple per
    /// key name.
    /// </summary>
    public class LrdGlobalDataHelper
    {
        /// <summary>
        /// Set the global value to the instance.
        /// </summary>
        /// <param name="keyParent">the parent class name</param>
        /// <param name="keyName">the key name</param>
        /// <param name="value">the value</param>
        public static void SetGlobalValue(string keyParent, string keyName, object value)
        {
            var globalInstance = LrdGlobalData.GetInstance();

            // If the stored entry is not a tuple list, the cast yields null and the lookup below
            // throws.
            List<Tuple<string, object>> valueList = null;
            if (globalInstance.Contaions(keyParent))
            {
                valueList = globalInstance[keyParent] as List<Tuple<string, object>>;
            }
            else
            {
                valueList = new List<Tuple<string, object>>();
            }

            // Replacing instead of mutating keeps one tuple per key name; a set value moves to the
            // end of the list.
            var item = valueList.FirstOrDefault(p => p.Item1 == keyName);
            if (item != null)
            {
                valueList.Remove(item);
            }

            var newItem = new Tuple<string, object>(keyName, value);
            valueList.Add(newItem);
            // Written back every time so that a newly created list gets stored under the parent
            // key.
            globalInstance[keyParent] = valueList;
        }

        /// <summary>
        /// Get the global value from the instance
        /// </summary>
        /// <param name="keyParent">the parent class name</param>
        /// <param name="keyName">the key name</param>
        public static object GetGlobalValue(string keyParent, string keyName)
        {
            var globalInstance = LrdGlobalData.GetInstance();

            if (globalInstance.Contaions(keyParent))
            {
                var valueList = globalInstance[keyParent] as List<Tuple<string, object>>;
                // A missing parent, a wrong stored type or an unknown key name all return null,
                // the same as a stored null value.
                if (valueList != null)
                {
                    var item = valueList.FirstOrDefault(p => p.Item1 == keyName);
                    if (item != null)
                    {
                        return item.Item2;
                    }
                }
            }

            return null;
        }

        /// <summary>
        /// Remove all the global value from the KeyParent
        /// </summary>
        /// <param name="keyParent">the parent class name</param>
        public static void RemoveAllGlobalValues(string keyParent)
        {
            var globalInstance = LrdGlobalData.GetInstance();
            if (globalInstance.Contaions(keyParent))
            {
                // Drops the whole group, so a later get for any key under this parent returns
                // null.
                globalInstance.Remove(keyParent);
            }
        }
    }
}
