namespace EvvaNo.Properties {
    /// <summary>
    ///   ローカライズされた文字列などを検索するための、厳密に型指定されたリソース クラスです。
    /// </summary>
    // このクラスは StronglyTypedResourceBuilder クラスが ResGen
    // または Visual Studio のようなツールを使用して自動生成されました。
    // メンバーを追加または削除するには、.ResX ファイルを編集して、/str オプションを指定して ResGen
    // を実行し直すか、または VS プロジェクトをビルドし直します。
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "4.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    internal class Resources {
        private static global::System.Resources.ResourceManager resourceMan;
        private static global::System.Globalization.CultureInfo resourceCulture;
        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }
        /// <summary>
        ///   このクラスで使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("EvvaNo.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   厳密に型指定されたこのリソース クラスを使用して、すべての検索リソースに対し、
        ///   現在のスレッドの CurrentUICulture プロパティをオーバーライドします。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        /// <summary>
        ///   アプリケーション名に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strApp {
            get {
                return ResourceManager.GetString("RES_strApp", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Privacy Policy に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strAppPrivacy {
            get {
                return ResourceManager.GetString("RES_strAppPrivacy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Cancel に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strCancel {
            get {
                return ResourceManager.GetString("RES_strCancel", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Description に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strDesc {
            get {
                return ResourceManager.GetString("RES_strDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Display name に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strDisplayName {
            get {
                return ResourceManager.GetString("RES_strDisplayName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Show to に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strDuration {
            get {
                return ResourceManager.GetString("RES_strDuration", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Error に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strError {
            get {
                return ResourceManager.GetString("RES_strError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   認証エラーが発生しました。Help からお問合せ下さい に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strErrorAuth {
            get {
                return ResourceManager.GetString("RES_strErrorAuth", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Facebook構成または、一度[やり直す]を行って下さい に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strErrorAuthDesc {
            get {
                return ResourceManager.GetString("RES_strErrorAuthDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Facebook に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strFacebook {
            get {
                return ResourceManager.GetString("RES_strFacebook", resourceCulture);
            }
        }
        
        /// <summary>
        ///   File Naming に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strFileName {
            get {
                return ResourceManager.GetString("RES_strFileName", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Format エラー に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strFormatError {
            get {
                return ResourceManager.GetString("RES_strFormatError", resourceCulture);
            }
        }
        
        /// <summary>
        ///   日付形式が設定できませんでした。[やり直す]を行って下さい に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strFormatErrorDesc {
            get {
                return ResourceManager.GetString("RES_strFormatErrorDesc", resourceCulture);
            }
        }
        
        /// <summary>
        ///   friends に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strFriends {
            get {
                return ResourceManager.GetString("RES_strFriends", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Once uploaded to this account, images can be viewed on Facebook at least. に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strInfomationPrivacy {
            get {
                return ResourceManager.GetString("RES_strInfomationPrivacy", resourceCulture);
            }
        }
        
        /// <summary>
        ///   only_me に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strOnlyMe {
            get {
                return ResourceManager.GetString("RES_strOnlyMe", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Privacy に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strPrivateLable {
            get {
                return ResourceManager.GetString("RES_strPrivateLable", resourceCulture);
            }
        }
        
        /// <summary>
        ///   everyone に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strPublic {
            get {
                return ResourceManager.GetString("RES_strPublic", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Terms に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strTerms {
            get {
                return ResourceManager.GetString("RES_strTerms", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Privacy Policy に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strTermsRule {
            get {
                return ResourceManager.GetString("RES_strTermsRule", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Uploading to Facebook に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strUpload {
            get {
                return ResourceManager.GetString("RES_strUpload", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Comments に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strUpLoadComment {
            get {
                return ResourceManager.GetString("RES_strUpLoadComment", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Account に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strUserAccount {
            get {
                return ResourceManager.GetString("RES_strUserAccount", resourceCulture);
            }
        }
        
        /// <summary>
        ///   Warning に類似したローカライズされた文字列を検索します。
        /// </summary>
        internal static string RES_strWarning {
            get {
                return ResourceManager.GetString("RES_strWarning", resourceCulture);
            }
        }
    }
}
