namespace BraveTec.Properties {
    /// <summary>
    ///   指定された型が厳密に型指定されているリソースのクラス。 
    ///   このクラスはステータスを維持する StronglyTypedResourceBuilder
    ///   で自動的に生成されました。例: ResGen または Visual Studio を使用。
    ///   メンバーを追加または削除するには、.ResX ファイルを編集して ResGen を実行し直すか、
    ///   または VS プロジェクトをビルドし直します。
    /// </summary>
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
        ///   このクラスによって使用されているキャッシュされた ResourceManager インスタンスを返します。
        /// </summary>
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        internal static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("BraveTec.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        /// <summary>
        ///   このリソース クラスを使用して、すべての厳密に型指定されたリソースの現在のスレッドの CurrentUICulture
        ///   プロパティをオーバーライドします。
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
        
        internal static string RES__strVimeo {
            get {
                return ResourceManager.GetString("RES__strVimeo", resourceCulture);
            }
        }

        internal static string RES_strApp {
            get {
                return ResourceManager.GetString("RES_strApp", resourceCulture);
            }
        }

        internal static string RES_strCancel {
            get {
                return ResourceManager.GetString("RES_strCancel", resourceCulture);
            }
        }

        internal static string RES_strCommentAnyOne_Anyone {
            get {
                return ResourceManager.GetString("RES_strCommentAnyOne_Anyone", resourceCulture);
            }
        }

        internal static string RES_strCommentAnyOne_Noone {
            get {
                return ResourceManager.GetString("RES_strCommentAnyOne_Noone", resourceCulture);
            }
        }

        internal static string RES_strCommentAnyOne_Onlypeople {
            get {
                return ResourceManager.GetString("RES_strCommentAnyOne_Onlypeople", resourceCulture);
            }
        }

        internal static string RES_strDesc {
            get {
                return ResourceManager.GetString("RES_strDesc", resourceCulture);
            }
        }

        internal static string RES_strDisplayName {
            get {
                return ResourceManager.GetString("RES_strDisplayName", resourceCulture);
            }
        }

        internal static string RES_strDownloadable {
            get {
                return ResourceManager.GetString("RES_strDownloadable", resourceCulture);
            }
        }

        internal static string RES_strDownloadableDesc {
            get {
                return ResourceManager.GetString("RES_strDownloadableDesc", resourceCulture);
            }
        }

        internal static string RES_strDuration {
            get {
                return ResourceManager.GetString("RES_strDuration", resourceCulture);
            }
        }

        internal static string RES_strError {
            get {
                return ResourceManager.GetString("RES_strError", resourceCulture);
            }
        }

        internal static string RES_strErrorAuth {
            get {
                return ResourceManager.GetString("RES_strErrorAuth", resourceCulture);
            }
        }

        internal static string RES_strErrorAuthDesc {
            get {
                return ResourceManager.GetString("RES_strErrorAuthDesc", resourceCulture);
            }
        }

        internal static string RES_strErrorUpload {
            get {
                return ResourceManager.GetString("RES_strErrorUpload", resourceCulture);
            }
        }

        internal static string RES_strErrorUploadDesc {
            get {
                return ResourceManager.GetString("RES_strErrorUploadDesc", resourceCulture);
            }
        }

        internal static string RES_strFileName {
            get {
                return ResourceManager.GetString("RES_strFileName", resourceCulture);
            }
        }

        internal static string RES_strPassword {
            get {
                return ResourceManager.GetString("RES_strPassword", resourceCulture);
            }
        }

        internal static string RES_strPasteMenu {
            get {
                return ResourceManager.GetString("RES_strPasteMenu", resourceCulture);
            }
        }

        internal static string RES_strPrivacy_AnyOne {
            get {
                return ResourceManager.GetString("RES_strPrivacy_AnyOne", resourceCulture);
            }
        }

        internal static string RES_strPrivacy_Anyone_param {
            get {
                return ResourceManager.GetString("RES_strPrivacy_Anyone_param", resourceCulture);
            }
        }

        internal static string RES_strPrivacy_Onlyme {
            get {
                return ResourceManager.GetString("RES_strPrivacy_Onlyme", resourceCulture);
            }
        }

        internal static string RES_strPrivacy_Onlyme_param {
            get {
                return ResourceManager.GetString("RES_strPrivacy_Onlyme_param", resourceCulture);
            }
        }

        internal static string RES_strPrivacy_OnlypeopleIchoose {
            get {
                return ResourceManager.GetString("RES_strPrivacy_OnlypeopleIchoose", resourceCulture);
            }
        }

        internal static string RES_strPrivacy_OnlypeopleIchoose_param {
            get {
                return ResourceManager.GetString("RES_strPrivacy_OnlypeopleIchoose_param", resourceCulture);
            }
        }

        internal static string RES_strPrivacy_OnlypeopleIfollow {
            get {
                return ResourceManager.GetString("RES_strPrivacy_OnlypeopleIfollow", resourceCulture);
            }
        }

        internal static string RES_strPrivacy_OnlypeopleIfollow_param {
            get {
                return ResourceManager.GetString("RES_strPrivacy_OnlypeopleIfollow_param", resourceCulture);
            }
        }

        internal static string RES_strPrivacy_Onlypeoplewithapassword {
            get {
                return ResourceManager.GetString("RES_strPrivacy_Onlypeoplewithapassword", resourceCulture);
            }
        }

        internal static string RES_strPrivacy_Onlypeoplewithapassword_param {
            get {
                return ResourceManager.GetString("RES_strPrivacy_Onlypeoplewithapassword_param", resourceCulture);
            }
        }

        internal static string RES_strPrivateLable {
            get {
                return ResourceManager.GetString("RES_strPrivateLable", resourceCulture);
            }
        }

        internal static string RES_strTags {
            get {
                return ResourceManager.GetString("RES_strTags", resourceCulture);
            }
        }

        internal static string RES_strTerms {
            get {
                return ResourceManager.GetString("RES_strTerms", resourceCulture);
            }
        }

        internal static string RES_strTermsRule {
            get {
                return ResourceManager.GetString("RES_strTermsRule", resourceCulture);
            }
        }

        internal static string RES_strTitle {
            get {
                return ResourceManager.GetString("RES_strTitle", resourceCulture);
            }
        }

        internal static string RES_strUpload {
            get {
                return ResourceManager.GetString("RES_strUpload", resourceCulture);
            }
        }

        internal static string RES_strUpLoadComment {
            get {
                return ResourceManager.GetString("RES_strUpLoadComment", resourceCulture);
            }
        }

        internal static string RES_strUserAccount {
            get {
                return ResourceManager.GetString("RES_strUserAccount", resourceCulture);
            }
        }

        internal static string RES_strVeriCode {
            get {
                return ResourceManager.GetString("RES_strVeriCode", resourceCulture);
            }
        }

        internal static string RES_strVerifyDesc {
            get {
                return ResourceManager.GetString("RES_strVerifyDesc", resourceCulture);
            }
        }

        internal static string RES_strVeriOK {
            get {
                return ResourceManager.GetString("RES_strVeriOK", resourceCulture);
            }
        }

        internal static string RES_strWaringCapa {
            get {
                return ResourceManager.GetString("RES_strWaringCapa", resourceCulture);
            }
        }

        internal static string RES_strWaringCapaDesc {
            get {
                return ResourceManager.GetString("RES_strWaringCapaDesc", resourceCulture);
            }
        }

        internal static string RES_strWarningChoose {
            get {
                return ResourceManager.GetString("RES_strWarningChoose", resourceCulture);
            }
        }

        internal static string RES_v03_strErrorConnectDssc {
            get {
                return ResourceManager.GetString("RES_v03_strErrorConnectDssc", resourceCulture);
            }
        }
    }
}
