using System.Collections.Concurrent;

namespace Days.LrdGlobalDataName
{
    /// <summary>
    /// The application's global value store, a singleton. Values are kept under a key, either an
    /// LrdGlobalConst member or a string (LrdGlobalDataHelper groups values under a parent name);
    /// reading a key that holds nothing gives null.
    /// </summary>
    public class LrdGlobalData
    {
        private static readonly LrdGlobalData _instance = new LrdGlobalData();

        private readonly ConcurrentDictionary<object, object> values = new ConcurrentDictionary<object, object>();

        private LrdGlobalData()
        {
        }

        public static LrdGlobalData GetInstance()
        {
            return _instance;
        }

        public object this[object key]
        {
            get
            {
                object value;
                return values.TryGetValue(key, out value) ? value : null;
            }
            set
            {
                values[key] = value;
            }
        }

        public bool Contaions(object key)
        {
            return values.ContainsKey(key);
        }

        public bool Remove(object key)
        {
            object value;
            return values.TryRemove(key, out value);
        }
    }
}
