// The string resources of the YouTube plug-in (LrdForGoogleDrive.dll): the accessor that the
// plug-in's code calls, over Resources.resx.
namespace LrdForGoogleDrive.Properties {
    public class Resources {

        private static global::System.Resources.ResourceManager resourceMan;

        private static global::System.Globalization.CultureInfo resourceCulture;

        internal Resources() {
        }

        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    resourceMan = new global::System.Resources.ResourceManager("LrdForGoogleDrive.Properties.Resources", typeof(Resources).Assembly);
                }
                return resourceMan;
            }
        }

        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }

        public static string RES_SETTING_SNSALBUM_strYouTube {
            get {
                return ResourceManager.GetString("RES_SETTING_SNSALBUM_strYouTube", resourceCulture);
            }
        }

        public static string RES_strAplication {
            get {
                return ResourceManager.GetString("RES_strAplication", resourceCulture);
            }
        }

        public static string RES_strCancel {
            get {
                return ResourceManager.GetString("RES_strCancel", resourceCulture);
            }
        }

        public static string RES_strCategory {
            get {
                return ResourceManager.GetString("RES_strCategory", resourceCulture);
            }
        }

        public static string RES_strDesc {
            get {
                return ResourceManager.GetString("RES_strDesc", resourceCulture);
            }
        }

        public static string RES_strDuration {
            get {
                return ResourceManager.GetString("RES_strDuration", resourceCulture);
            }
        }

        public static string RES_strError {
            get {
                return ResourceManager.GetString("RES_strError", resourceCulture);
            }
        }

        public static string RES_strFileName {
            get {
                return ResourceManager.GetString("RES_strFileName", resourceCulture);
            }
        }

        public static string RES_strPrivate {
            get {
                return ResourceManager.GetString("RES_strPrivate", resourceCulture);
            }
        }

        public static string RES_strPrivateLable {
            get {
                return ResourceManager.GetString("RES_strPrivateLable", resourceCulture);
            }
        }

        public static string RES_strPublic {
            get {
                return ResourceManager.GetString("RES_strPublic", resourceCulture);
            }
        }

        public static string RES_strTags {
            get {
                return ResourceManager.GetString("RES_strTags", resourceCulture);
            }
        }

        public static string RES_strTerms {
            get {
                return ResourceManager.GetString("RES_strTerms", resourceCulture);
            }
        }

        public static string RES_strTermsRule {
            get {
                return ResourceManager.GetString("RES_strTermsRule", resourceCulture);
            }
        }

        public static string RES_strTitle {
            get {
                return ResourceManager.GetString("RES_strTitle", resourceCulture);
            }
        }

        public static string RES_strUnlisted {
            get {
                return ResourceManager.GetString("RES_strUnlisted", resourceCulture);
            }
        }

        public static string RES_strUpload {
            get {
                return ResourceManager.GetString("RES_strUpload", resourceCulture);
            }
        }

        public static string RES_strWaring_Private {
            get {
                return ResourceManager.GetString("RES_strWaring_Private", resourceCulture);
            }
        }

        public static string RES_strWarning {
            get {
                return ResourceManager.GetString("RES_strWarning", resourceCulture);
            }
        }

        public static string RES_strWarning_Category {
            get {
                return ResourceManager.GetString("RES_strWarning_Category", resourceCulture);
            }
        }

        public static string RES_strWarning_Title {
            get {
                return ResourceManager.GetString("RES_strWarning_Title", resourceCulture);
            }
        }

        public static string RES_strWarning_UnselectItem {
            get {
                return ResourceManager.GetString("RES_strWarning_UnselectItem", resourceCulture);
            }
        }

        public static string RES_strWarning_Unsetting {
            get {
                return ResourceManager.GetString("RES_strWarning_Unsetting", resourceCulture);
            }
        }

        public static string RES_v02_strFormatError {
            get {
                return ResourceManager.GetString("RES_v02_strFormatError", resourceCulture);
            }
        }

        public static string RES_v02_strFormatErrorDesc {
            get {
                return ResourceManager.GetString("RES_v02_strFormatErrorDesc", resourceCulture);
            }
        }

        public static string RES_v02_strUnauthDesc {
            get {
                return ResourceManager.GetString("RES_v02_strUnauthDesc", resourceCulture);
            }
        }

        public static string RES_v03_strErrorConnectDssc {
            get {
                return ResourceManager.GetString("RES_v03_strErrorConnectDssc", resourceCulture);
            }
        }

        public static string RES_v03_strNotSupportFile {
            get {
                return ResourceManager.GetString("RES_v03_strNotSupportFile", resourceCulture);
            }
        }

        public static string RES_v05_strTermsURL {
            get {
                return ResourceManager.GetString("RES_v05_strTermsURL", resourceCulture);
            }
        }
    }
}
