/*
 * Keeps one process-wide shared_ref to the current content database, guarded by a single lock
 * object. GetCurrentDB and SetCurrentDB read and swap that reference under the lock. IsValidDB
 * checks both the wrapper and its target. Dispose releases the held reference when it is valid.
 */
using Days.LrdUtility;

// debug

namespace Days.ClientApplication{
    /// <summary>
    /// 現在使用しているDBの情報を保持するクラス。
    /// </summary>
    public static class CurrentDataBase
    {
        #region current_db
        /// <summary>
        /// Stays null until SetCurrentDB is called, so callers of GetCurrentDB must handle a null
        /// wrapper as well as a wrapper whose get is null.
        /// </summary>
        private static LrdUtility.shared_ref<global::ILrdContentDB> current_db = null;

         /// <summary>
         /// Hands out the same object the methods below lock on, so outside code can hold it across
         /// several calls that must not interleave with a swap.
         /// </summary>
         internal static object current_db_lock{ get{ return _current_db_lock; } }
        
        /// <summary>
        /// 使っているDBを取得
        /// </summary>
        /// <returns></returns>
        internal static LrdUtility.shared_ref<global::ILrdContentDB> GetCurrentDB()
        {
            // Returns the wrapper itself, not a copy, so the caller sees whatever that wrapper
            // holds, even after a later SetCurrentDB replaces the field.
            lock(_current_db_lock) return current_db;
        }
        /// <summary>
        /// 他人の作ったDBをセット。
        /// カレントDBを赤の他人と共有する。
        /// </summary>
        /// <param name="db"></param>
        internal static void SetCurrentDB(LrdUtility.shared_ref<global::ILrdContentDB> db)
        {
            // Replaces the reference without disposing the previous wrapper; releasing the old one
            // is left to whoever holds it.
            lock(_current_db_lock) current_db = db;
        }

        /// <summary>
        /// Static initializers run in textual order, so this is set before any method can run, even
        /// though it is declared after its uses.
        /// </summary>
        static object _current_db_lock = new object(); // for locking
        #endregion

        /// <summary>
        /// nullや未確定の場合は、falseを返す
        /// </summary>
        internal static bool IsValidDB
        {
            get
            {
                lock(_current_db_lock)
                    if( current_db != null && current_db.get != null )    return true;
                // The return sits outside the lock statement, which only guards the null checks.
                return false;
            }
        }

        /// <summary>
        /// カレントDBの所有権を放棄
        /// </summary>
        internal static void Dispose()
        {
            if(IsValidDB)
            {
                // The check locks inside IsValidDB, but this call runs outside the lock, and
                // current_db is not cleared, so GetCurrentDB still returns the same wrapper
                // afterwards.
                current_db.Dispose();
            }
        }
    }
}
