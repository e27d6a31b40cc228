namespace Days.LrdGlobalDataName.Properties {
    using System;

    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resource {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resource() {
        }

        /// <summary>
        ///   Returns the cached ResourceManager instance used by this class.
        /// </summary>
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Days.LrdGlobalDataName.Properties.Resource", typeof(Resource).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }

        /// <summary>
        ///   Overrides the current thread's CurrentUICulture property for all
        ///   resource lookups using this strongly typed resource class.
        /// </summary>
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to B.
        /// </summary>
        public static string RES_strB {
            get {
                return ResourceManager.GetString("RES_strB", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to MMMM.
        /// </summary>
        public static string RES_strMMMM {
            get {
                return ResourceManager.GetString("RES_strMMMM", resourceCulture);
            }
        }

        /// <summary>
        ///   Looks up a localized string similar to Y.
        /// </summary>
        public static string RES_strY {
            get {
                return ResourceManager.GetString("RES_strY", resourceCulture);
            }
        }
    }
}
