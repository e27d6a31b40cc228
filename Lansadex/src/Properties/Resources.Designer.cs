#pragma warning disable 1591

namespace Days.Properties {
    /// <summary>
    ///   A strongly-typed resource class, for looking up localized strings, etc.
    /// </summary>
    [global::System.CodeDom.Compiler.GeneratedCodeAttribute("System.Resources.Tools.StronglyTypedResourceBuilder", "17.0.0.0")]
    [global::System.Diagnostics.DebuggerNonUserCodeAttribute()]
    [global::System.Runtime.CompilerServices.CompilerGeneratedAttribute()]
    public class Resources {
        
        private static global::System.Resources.ResourceManager resourceMan;
        
        private static global::System.Globalization.CultureInfo resourceCulture;

        [global::System.Diagnostics.CodeAnalysis.SuppressMessageAttribute("Microsoft.Performance", "CA1811:AvoidUncalledPrivateCode")]
        internal Resources() {
        }

        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Resources.ResourceManager ResourceManager {
            get {
                if (object.ReferenceEquals(resourceMan, null)) {
                    global::System.Resources.ResourceManager temp = new global::System.Resources.ResourceManager("Days.Properties.Resources", typeof(Resources).Assembly);
                    resourceMan = temp;
                }
                return resourceMan;
            }
        }
        
        [global::System.ComponentModel.EditorBrowsableAttribute(global::System.ComponentModel.EditorBrowsableState.Advanced)]
        public static global::System.Globalization.CultureInfo Culture {
            get {
                return resourceCulture;
            }
            set {
                resourceCulture = value;
            }
        }
        
        public static string RES_SEARCH_strAll {
            get {
                return ResourceManager.GetString("RES_SEARCH_strAll", resourceCulture);
            }
        }
        
        public static string RES_SEARCH_strSelectData {
            get {
                return ResourceManager.GetString("RES_SEARCH_strSelectData", resourceCulture);
            }
        }
        
        public static string RES_SETTING_GENERAL_LG_strDescription {
            get {
                return ResourceManager.GetString("RES_SETTING_GENERAL_LG_strDescription", resourceCulture);
            }
        }
        
        public static string RES_SETTING_GENERAL_strLanguage {
            get {
                return ResourceManager.GetString("RES_SETTING_GENERAL_strLanguage", resourceCulture);
            }
        }
        
        public static string RES_SETTING_GENERAL_strNonDisplay {
            get {
                return ResourceManager.GetString("RES_SETTING_GENERAL_strNonDisplay", resourceCulture);
            }
        }
        
        public static string RES_SETTING_GENERAL_strThumbnail {
            get {
                return ResourceManager.GetString("RES_SETTING_GENERAL_strThumbnail", resourceCulture);
            }
        }
        
        public static string RES_SETTING_IMPORT_strImportFolder {
            get {
                return ResourceManager.GetString("RES_SETTING_IMPORT_strImportFolder", resourceCulture);
            }
        }
        
        public static string RES_SETTING_SNSALBUM_strAccount {
            get {
                return ResourceManager.GetString("RES_SETTING_SNSALBUM_strAccount", resourceCulture);
            }
        }
        
        public static string RES_SETTING_strView {
            get {
                return ResourceManager.GetString("RES_SETTING_strView", resourceCulture);
            }
        }
        
        public static string RES_SETTING_TAG_strDescription {
            get {
                return ResourceManager.GetString("RES_SETTING_TAG_strDescription", resourceCulture);
            }
        }
        
        public static string RES_strAddRemoveMyfavorite {
            get {
                return ResourceManager.GetString("RES_strAddRemoveMyfavorite", resourceCulture);
            }
        }
        
        public static string RES_strAddSNS {
            get {
                return ResourceManager.GetString("RES_strAddSNS", resourceCulture);
            }
        }
        
        public static string RES_strAlbum {
            get {
                return ResourceManager.GetString("RES_strAlbum", resourceCulture);
            }
        }
        
        public static string RES_strAllItems {
            get {
                return ResourceManager.GetString("RES_strAllItems", resourceCulture);
            }
        }
        
        public static string RES_strAlreadyImport {
            get {
                return ResourceManager.GetString("RES_strAlreadyImport", resourceCulture);
            }
        }
        
        public static string RES_strApplication {
            get {
                return ResourceManager.GetString("RES_strApplication", resourceCulture);
            }
        }
        
        public static string RES_strApplicationTitle {
            get {
                return ResourceManager.GetString("RES_strApplicationTitle", resourceCulture);
            }
        }
        
        public static string RES_strByte {
            get {
                return ResourceManager.GetString("RES_strByte", resourceCulture);
            }
        }
        
        public static string RES_strCalendar {
            get {
                return ResourceManager.GetString("RES_strCalendar", resourceCulture);
            }
        }
        
        public static string RES_strCancel {
            get {
                return ResourceManager.GetString("RES_strCancel", resourceCulture);
            }
        }
        
        public static string RES_strClip {
            get {
                return ResourceManager.GetString("RES_strClip", resourceCulture);
            }
        }
        
        public static string RES_strClipInfo {
            get {
                return ResourceManager.GetString("RES_strClipInfo", resourceCulture);
            }
        }
        
        public static string RES_strComment {
            get {
                return ResourceManager.GetString("RES_strComment", resourceCulture);
            }
        }
        
        public static string RES_strCopy {
            get {
                return ResourceManager.GetString("RES_strCopy", resourceCulture);
            }
        }
        
        public static string RES_strCopyMenu {
            get {
                return ResourceManager.GetString("RES_strCopyMenu", resourceCulture);
            }
        }
        
        public static string RES_strCopyStart {
            get {
                return ResourceManager.GetString("RES_strCopyStart", resourceCulture);
            }
        }
        
        public static string RES_strCopyToFolder {
            get {
                return ResourceManager.GetString("RES_strCopyToFolder", resourceCulture);
            }
        }
        
        public static string RES_strCutMenu {
            get {
                return ResourceManager.GetString("RES_strCutMenu", resourceCulture);
            }
        }
        
        public static string RES_strDate {
            get {
                return ResourceManager.GetString("RES_strDate", resourceCulture);
            }
        }
        
        public static string RES_strDateMonth {
            get {
                return ResourceManager.GetString("RES_strDateMonth", resourceCulture);
            }
        }
        
        public static string RES_strDateYear {
            get {
                return ResourceManager.GetString("RES_strDateYear", resourceCulture);
            }
        }
        
        public static string RES_strDetail {
            get {
                return ResourceManager.GetString("RES_strDetail", resourceCulture);
            }
        }
        
        public static string RES_strDisplay {
            get {
                return ResourceManager.GetString("RES_strDisplay", resourceCulture);
            }
        }
        
        public static string RES_strDisplayOnlyNon {
            get {
                return ResourceManager.GetString("RES_strDisplayOnlyNon", resourceCulture);
            }
        }
        
        public static string RES_strDoNonDispRestore {
            get {
                return ResourceManager.GetString("RES_strDoNonDispRestore", resourceCulture);
            }
        }
        
        public static string RES_strdoPreview {
            get {
                return ResourceManager.GetString("RES_strdoPreview", resourceCulture);
            }
        }
        
        public static string RES_strDrive {
            get {
                return ResourceManager.GetString("RES_strDrive", resourceCulture);
            }
        }
        
        public static string RES_strDropFrame {
            get {
                return ResourceManager.GetString("RES_strDropFrame", resourceCulture);
            }
        }
        
        public static string RES_strDuration {
            get {
                return ResourceManager.GetString("RES_strDuration", resourceCulture);
            }
        }
        
        public static string RES_strEdit {
            get {
                return ResourceManager.GetString("RES_strEdit", resourceCulture);
            }
        }
        
        public static string RES_strEditShootDate {
            get {
                return ResourceManager.GetString("RES_strEditShootDate", resourceCulture);
            }
        }
        
        public static string RES_strEnd {
            get {
                return ResourceManager.GetString("RES_strEnd", resourceCulture);
            }
        }
        
        public static string RES_strEndofCopy {
            get {
                return ResourceManager.GetString("RES_strEndofCopy", resourceCulture);
            }
        }
        
        public static string RES_strEndPreview {
            get {
                return ResourceManager.GetString("RES_strEndPreview", resourceCulture);
            }
        }
        
        public static string RES_strEndRegister {
            get {
                return ResourceManager.GetString("RES_strEndRegister", resourceCulture);
            }
        }
        
        public static string RES_strEndTimeCode {
            get {
                return ResourceManager.GetString("RES_strEndTimeCode", resourceCulture);
            }
        }
        
        public static string RES_strError {
            get {
                return ResourceManager.GetString("RES_strError", resourceCulture);
            }
        }
        
        public static string RES_strErrorDatabase {
            get {
                return ResourceManager.GetString("RES_strErrorDatabase", resourceCulture);
            }
        }
        
        public static string RES_strErrorDatabaseRetry {
            get {
                return ResourceManager.GetString("RES_strErrorDatabaseRetry", resourceCulture);
            }
        }
        
        public static string RES_strErrorLicense_Caption {
            get {
                return ResourceManager.GetString("RES_strErrorLicense_Caption", resourceCulture);
            }
        }
        
        public static string RES_strErrorLicense_Error {
            get {
                return ResourceManager.GetString("RES_strErrorLicense_Error", resourceCulture);
            }
        }
        
        public static string RES_strErrorLicense_ErrorCodeFormat {
            get {
                return ResourceManager.GetString("RES_strErrorLicense_ErrorCodeFormat", resourceCulture);
            }
        }
        
        public static string RES_strErrorLicense_NoLicense {
            get {
                return ResourceManager.GetString("RES_strErrorLicense_NoLicense", resourceCulture);
            }
        }
        
        public static string RES_strErrorMainWindowInit {
            get {
                return ResourceManager.GetString("RES_strErrorMainWindowInit", resourceCulture);
            }
        }
        
        public static string RES_strErrorMainWindowInitDesc {
            get {
                return ResourceManager.GetString("RES_strErrorMainWindowInitDesc", resourceCulture);
            }
        }
        
        public static string RES_strExplore {
            get {
                return ResourceManager.GetString("RES_strExplore", resourceCulture);
            }
        }
        
        public static string RES_strFAQ {
            get {
                return ResourceManager.GetString("RES_strFAQ", resourceCulture);
            }
        }
        
        public static string RES_strFAQURL {
            get {
                return ResourceManager.GetString("RES_strFAQURL", resourceCulture);
            }
        }
        
        public static string RES_strFile {
            get {
                return ResourceManager.GetString("RES_strFile", resourceCulture);
            }
        }
        
        public static string RES_strFilenName {
            get {
                return ResourceManager.GetString("RES_strFilenName", resourceCulture);
            }
        }
        
        public static string RES_strFilePath {
            get {
                return ResourceManager.GetString("RES_strFilePath", resourceCulture);
            }
        }
        
        public static string RES_strGeneral {
            get {
                return ResourceManager.GetString("RES_strGeneral", resourceCulture);
            }
        }
        
        public static string RES_strGPSInfo {
            get {
                return ResourceManager.GetString("RES_strGPSInfo", resourceCulture);
            }
        }
        
        public static string RES_strHelp {
            get {
                return ResourceManager.GetString("RES_strHelp", resourceCulture);
            }
        }
        
        public static string RES_strHttpHelp {
            get {
                return ResourceManager.GetString("RES_strHttpHelp", resourceCulture);
            }
        }
        
        public static string RES_strImport {
            get {
                return ResourceManager.GetString("RES_strImport", resourceCulture);
            }
        }
        
        public static string RES_strImportEnd {
            get {
                return ResourceManager.GetString("RES_strImportEnd", resourceCulture);
            }
        }
        
        public static string RES_strImportEnd2 {
            get {
                return ResourceManager.GetString("RES_strImportEnd2", resourceCulture);
            }
        }
        
        public static string RES_strImportError {
            get {
                return ResourceManager.GetString("RES_strImportError", resourceCulture);
            }
        }
        
        public static string RES_strImportErrorHead {
            get {
                return ResourceManager.GetString("RES_strImportErrorHead", resourceCulture);
            }
        }
        
        public static string RES_strImportPage {
            get {
                return ResourceManager.GetString("RES_strImportPage", resourceCulture);
            }
        }
        
        public static string RES_strImportProgress {
            get {
                return ResourceManager.GetString("RES_strImportProgress", resourceCulture);
            }
        }
        
        public static string RES_strImportProgressNumber {
            get {
                return ResourceManager.GetString("RES_strImportProgressNumber", resourceCulture);
            }
        }
        
        public static string RES_strInformation {
            get {
                return ResourceManager.GetString("RES_strInformation", resourceCulture);
            }
        }
        
        public static string RES_strLastWrite {
            get {
                return ResourceManager.GetString("RES_strLastWrite", resourceCulture);
            }
        }
        
        public static string RES_strMaker {
            get {
                return ResourceManager.GetString("RES_strMaker", resourceCulture);
            }
        }
        
        public static string RES_strMenuAlbum {
            get {
                return ResourceManager.GetString("RES_strMenuAlbum", resourceCulture);
            }
        }
        
        public static string RES_strMenuClip {
            get {
                return ResourceManager.GetString("RES_strMenuClip", resourceCulture);
            }
        }
        
        public static string RES_strMenuComment {
            get {
                return ResourceManager.GetString("RES_strMenuComment", resourceCulture);
            }
        }
        
        public static string RES_strMenuDate {
            get {
                return ResourceManager.GetString("RES_strMenuDate", resourceCulture);
            }
        }
        
        public static string RES_strMenuDeleteAlbum {
            get {
                return ResourceManager.GetString("RES_strMenuDeleteAlbum", resourceCulture);
            }
        }
        
        public static string RES_strMenuDeleteDate {
            get {
                return ResourceManager.GetString("RES_strMenuDeleteDate", resourceCulture);
            }
        }
        
        public static string RES_strMenuDeleteDate2 {
            get {
                return ResourceManager.GetString("RES_strMenuDeleteDate2", resourceCulture);
            }
        }
        
        public static string RES_strMenuExplore {
            get {
                return ResourceManager.GetString("RES_strMenuExplore", resourceCulture);
            }
        }
        
        public static string RES_strMenuFilenName {
            get {
                return ResourceManager.GetString("RES_strMenuFilenName", resourceCulture);
            }
        }
        
        public static string RES_strMenuGeneral {
            get {
                return ResourceManager.GetString("RES_strMenuGeneral", resourceCulture);
            }
        }
        
        public static string RES_strMenuImport {
            get {
                return ResourceManager.GetString("RES_strMenuImport", resourceCulture);
            }
        }
        
        public static string RES_strMenuInformation {
            get {
                return ResourceManager.GetString("RES_strMenuInformation", resourceCulture);
            }
        }
        
        public static string RES_strMenuMoveToTrash {
            get {
                return ResourceManager.GetString("RES_strMenuMoveToTrash", resourceCulture);
            }
        }
        
        public static string RES_strMenuNewAlbum {
            get {
                return ResourceManager.GetString("RES_strMenuNewAlbum", resourceCulture);
            }
        }
        
        public static string RES_strMenuPreview {
            get {
                return ResourceManager.GetString("RES_strMenuPreview", resourceCulture);
            }
        }
        
        public static string RES_strMenuProperties {
            get {
                return ResourceManager.GetString("RES_strMenuProperties", resourceCulture);
            }
        }
        
        public static string RES_strMenuRegisteredDate {
            get {
                return ResourceManager.GetString("RES_strMenuRegisteredDate", resourceCulture);
            }
        }
        
        public static string RES_strMenuRemoveFromAlbum {
            get {
                return ResourceManager.GetString("RES_strMenuRemoveFromAlbum", resourceCulture);
            }
        }
        
        public static string RES_strMenuRotation {
            get {
                return ResourceManager.GetString("RES_strMenuRotation", resourceCulture);
            }
        }
        
        public static string RES_strMenuShareAlbum {
            get {
                return ResourceManager.GetString("RES_strMenuShareAlbum", resourceCulture);
            }
        }
        
        public static string RES_strMenuSideBar {
            get {
                return ResourceManager.GetString("RES_strMenuSideBar", resourceCulture);
            }
        }
        
        public static string RES_strMenuThumbnail {
            get {
                return ResourceManager.GetString("RES_strMenuThumbnail", resourceCulture);
            }
        }
        
        public static string RES_strMenuTrashBox {
            get {
                return ResourceManager.GetString("RES_strMenuTrashBox", resourceCulture);
            }
        }
        
        public static string RES_strMenuUndo {
            get {
                return ResourceManager.GetString("RES_strMenuUndo", resourceCulture);
            }
        }
        
        public static string RES_strMenuUpload {
            get {
                return ResourceManager.GetString("RES_strMenuUpload", resourceCulture);
            }
        }
        
        public static string RES_strModel {
            get {
                return ResourceManager.GetString("RES_strModel", resourceCulture);
            }
        }
        
        public static string RES_strMoveToTrash {
            get {
                return ResourceManager.GetString("RES_strMoveToTrash", resourceCulture);
            }
        }
        
        public static string RES_strMyfavorite {
            get {
                return ResourceManager.GetString("RES_strMyfavorite", resourceCulture);
            }
        }
        
        public static string RES_strLansadexWorld {
            get {
                return ResourceManager.GetString("RES_strLansadexWorld", resourceCulture);
            }
        }
        
        public static string RES_strMyPicture {
            get {
                return ResourceManager.GetString("RES_strMyPicture", resourceCulture);
            }
        }
        
        public static string RES_strMyVideo {
            get {
                return ResourceManager.GetString("RES_strMyVideo", resourceCulture);
            }
        }
        
        public static string RES_strNewAlbum {
            get {
                return ResourceManager.GetString("RES_strNewAlbum", resourceCulture);
            }
        }
        
        public static string RES_strNo {
            get {
                return ResourceManager.GetString("RES_strNo", resourceCulture);
            }
        }
        
        public static string RES_strNonDispHeader {
            get {
                return ResourceManager.GetString("RES_strNonDispHeader", resourceCulture);
            }
        }
        
        public static string RES_strNonDropFrame {
            get {
                return ResourceManager.GetString("RES_strNonDropFrame", resourceCulture);
            }
        }
        
        public static string RES_strNotimteSNSsetting {
            get {
                return ResourceManager.GetString("RES_strNotimteSNSsetting", resourceCulture);
            }
        }
        
        public static string RES_strNotimteSNSsettingYoutube {
            get {
                return ResourceManager.GetString("RES_strNotimteSNSsettingYoutube", resourceCulture);
            }
        }
        
        public static string RES_strNumFile {
            get {
                return ResourceManager.GetString("RES_strNumFile", resourceCulture);
            }
        }
        
        public static string RES_strOK {
            get {
                return ResourceManager.GetString("RES_strOK", resourceCulture);
            }
        }
        
        public static string RES_strOpenSettings {
            get {
                return ResourceManager.GetString("RES_strOpenSettings", resourceCulture);
            }
        }
        
        public static string RES_strOpenStatus {
            get {
                return ResourceManager.GetString("RES_strOpenStatus", resourceCulture);
            }
        }
        
        public static string RES_strOriginal {
            get {
                return ResourceManager.GetString("RES_strOriginal", resourceCulture);
            }
        }
        
        public static string RES_strPasteMenu {
            get {
                return ResourceManager.GetString("RES_strPasteMenu", resourceCulture);
            }
        }
        
        public static string RES_strPreview {
            get {
                return ResourceManager.GetString("RES_strPreview", resourceCulture);
            }
        }
        
        public static string RES_strProgress {
            get {
                return ResourceManager.GetString("RES_strProgress", resourceCulture);
            }
        }
        
        public static string RES_strProperties {
            get {
                return ResourceManager.GetString("RES_strProperties", resourceCulture);
            }
        }
        
        public static string RES_strPrucut {
            get {
                return ResourceManager.GetString("RES_strPrucut", resourceCulture);
            }
        }
        
        public static string RES_strRegisterFile {
            get {
                return ResourceManager.GetString("RES_strRegisterFile", resourceCulture);
            }
        }
        
        public static string RES_strRegisterFileRecursive {
            get {
                return ResourceManager.GetString("RES_strRegisterFileRecursive", resourceCulture);
            }
        }
        
        public static string RES_strRemoveAlbum {
            get {
                return ResourceManager.GetString("RES_strRemoveAlbum", resourceCulture);
            }
        }
        
        public static string RES_strRemoveAlbum2 {
            get {
                return ResourceManager.GetString("RES_strRemoveAlbum2", resourceCulture);
            }
        }
        
        public static string RES_strRemoveAlbumDesc {
            get {
                return ResourceManager.GetString("RES_strRemoveAlbumDesc", resourceCulture);
            }
        }
        
        public static string RES_strRemoveFile {
            get {
                return ResourceManager.GetString("RES_strRemoveFile", resourceCulture);
            }
        }
        
        public static string RES_strRemoveFileDesc {
            get {
                return ResourceManager.GetString("RES_strRemoveFileDesc", resourceCulture);
            }
        }
        
        public static string RES_strRemoveFileDesc2 {
            get {
                return ResourceManager.GetString("RES_strRemoveFileDesc2", resourceCulture);
            }
        }
        
        public static string RES_strRemoveFromAlbum {
            get {
                return ResourceManager.GetString("RES_strRemoveFromAlbum", resourceCulture);
            }
        }
        
        public static string RES_strRemoveSmartAlbum {
            get {
                return ResourceManager.GetString("RES_strRemoveSmartAlbum", resourceCulture);
            }
        }
        
        public static string RES_strRemoveSmartAlbumDesc {
            get {
                return ResourceManager.GetString("RES_strRemoveSmartAlbumDesc", resourceCulture);
            }
        }
        
        public static string RES_strReturn {
            get {
                return ResourceManager.GetString("RES_strReturn", resourceCulture);
            }
        }
        
        public static string RES_strRotation {
            get {
                return ResourceManager.GetString("RES_strRotation", resourceCulture);
            }
        }
        
        public static string RES_strSearcchCalendar {
            get {
                return ResourceManager.GetString("RES_strSearcchCalendar", resourceCulture);
            }
        }
        
        public static string RES_strSearch {
            get {
                return ResourceManager.GetString("RES_strSearch", resourceCulture);
            }
        }
        
        public static string RES_strSearch2 {
            get {
                return ResourceManager.GetString("RES_strSearch2", resourceCulture);
            }
        }
        
        public static string RES_strSearchDup {
            get {
                return ResourceManager.GetString("RES_strSearchDup", resourceCulture);
            }
        }
        
        public static string RES_strSearchGps {
            get {
                return ResourceManager.GetString("RES_strSearchGps", resourceCulture);
            }
        }
        
        public static string RES_strSearchGps_tag {
            get {
                return ResourceManager.GetString("RES_strSearchGps_tag", resourceCulture);
            }
        }
        
        public static string RES_strSearchHit {
            get {
                return ResourceManager.GetString("RES_strSearchHit", resourceCulture);
            }
        }
        
        public static string RES_strSearchTag_ablum {
            get {
                return ResourceManager.GetString("RES_strSearchTag_ablum", resourceCulture);
            }
        }
        
        public static string RES_strSearchTag_comment {
            get {
                return ResourceManager.GetString("RES_strSearchTag_comment", resourceCulture);
            }
        }
        
        public static string RES_strSearchTag_date {
            get {
                return ResourceManager.GetString("RES_strSearchTag_date", resourceCulture);
            }
        }
        
        public static string RES_strSearchTag_file {
            get {
                return ResourceManager.GetString("RES_strSearchTag_file", resourceCulture);
            }
        }
        
        public static string RES_strSearchTag_space {
            get {
                return ResourceManager.GetString("RES_strSearchTag_space", resourceCulture);
            }
        }
        
        public static string RES_strSearchTag_tag {
            get {
                return ResourceManager.GetString("RES_strSearchTag_tag", resourceCulture);
            }
        }
        
        public static string RES_strSettings {
            get {
                return ResourceManager.GetString("RES_strSettings", resourceCulture);
            }
        }
        
        public static string RES_strShootDate {
            get {
                return ResourceManager.GetString("RES_strShootDate", resourceCulture);
            }
        }
        
        public static string RES_strSideBar {
            get {
                return ResourceManager.GetString("RES_strSideBar", resourceCulture);
            }
        }
        
        public static string RES_strSize {
            get {
                return ResourceManager.GetString("RES_strSize", resourceCulture);
            }
        }
        
        public static string RES_strSmartFolder {
            get {
                return ResourceManager.GetString("RES_strSmartFolder", resourceCulture);
            }
        }
        
        public static string RES_strSnsAlbum {
            get {
                return ResourceManager.GetString("RES_strSnsAlbum", resourceCulture);
            }
        }
        
        public static string RES_strStartRegister {
            get {
                return ResourceManager.GetString("RES_strStartRegister", resourceCulture);
            }
        }
        
        public static string RES_strStartTimeCode {
            get {
                return ResourceManager.GetString("RES_strStartTimeCode", resourceCulture);
            }
        }
        
        public static string RES_strStartUpload {
            get {
                return ResourceManager.GetString("RES_strStartUpload", resourceCulture);
            }
        }
        
        public static string RES_strTags {
            get {
                return ResourceManager.GetString("RES_strTags", resourceCulture);
            }
        }
        
        public static string RES_strThumbnail {
            get {
                return ResourceManager.GetString("RES_strThumbnail", resourceCulture);
            }
        }
        
        public static string RES_strThumbSort {
            get {
                return ResourceManager.GetString("RES_strThumbSort", resourceCulture);
            }
        }
        
        public static string RES_strThumMan {
            get {
                return ResourceManager.GetString("RES_strThumMan", resourceCulture);
            }
        }
        
        public static string RES_strTime {
            get {
                return ResourceManager.GetString("RES_strTime", resourceCulture);
            }
        }
        
        public static string RES_strTimeline {
            get {
                return ResourceManager.GetString("RES_strTimeline", resourceCulture);
            }
        }
        
        public static string RES_strTotalNumberofFile {
            get {
                return ResourceManager.GetString("RES_strTotalNumberofFile", resourceCulture);
            }
        }
        
        public static string RES_strTotalNumberofFileHead {
            get {
                return ResourceManager.GetString("RES_strTotalNumberofFileHead", resourceCulture);
            }
        }

        public static string RES_strTrashBox {
            get {
                return ResourceManager.GetString("RES_strTrashBox", resourceCulture);
            }
        }
        
        public static string RES_strUndo {
            get {
                return ResourceManager.GetString("RES_strUndo", resourceCulture);
            }
        }
        
        public static string RES_strUpInfo_AssetID {
            get {
                return ResourceManager.GetString("RES_strUpInfo_AssetID", resourceCulture);
            }
        }
        
        public static string RES_strUpInfo_bComment {
            get {
                return ResourceManager.GetString("RES_strUpInfo_bComment", resourceCulture);
            }
        }
        
        public static string RES_strUpInfo_Comment {
            get {
                return ResourceManager.GetString("RES_strUpInfo_Comment", resourceCulture);
            }
        }
        
        public static string RES_strUpInfo_Context {
            get {
                return ResourceManager.GetString("RES_strUpInfo_Context", resourceCulture);
            }
        }
        
        public static string RES_strUpInfo_DisplayName {
            get {
                return ResourceManager.GetString("RES_strUpInfo_DisplayName", resourceCulture);
            }
        }
        
        public static string RES_strUpInfo_Duration {
            get {
                return ResourceManager.GetString("RES_strUpInfo_Duration", resourceCulture);
            }
        }
        
        public static string RES_strUpInfo_email {
            get {
                return ResourceManager.GetString("RES_strUpInfo_email", resourceCulture);
            }
        }
        
        public static string RES_strUpInfo_ID {
            get {
                return ResourceManager.GetString("RES_strUpInfo_ID", resourceCulture);
            }
        }
        
        public static string RES_strUpInfo_Name {
            get {
                return ResourceManager.GetString("RES_strUpInfo_Name", resourceCulture);
            }
        }
        
        public static string RES_strUpInfo_Path {
            get {
                return ResourceManager.GetString("RES_strUpInfo_Path", resourceCulture);
            }
        }
        
        public static string RES_strUpInfo_UpContext {
            get {
                return ResourceManager.GetString("RES_strUpInfo_UpContext", resourceCulture);
            }
        }
        
        public static string RES_strUpInfo_VisibleName {
            get {
                return ResourceManager.GetString("RES_strUpInfo_VisibleName", resourceCulture);
            }
        }
        
        public static string RES_strUpload {
            get {
                return ResourceManager.GetString("RES_strUpload", resourceCulture);
            }
        }
        
        public static string RES_strUploadCancel {
            get {
                return ResourceManager.GetString("RES_strUploadCancel", resourceCulture);
            }
        }
        
        public static string RES_strUploadEnd {
            get {
                return ResourceManager.GetString("RES_strUploadEnd", resourceCulture);
            }
        }
        
        public static string RES_strUploadFail {
            get {
                return ResourceManager.GetString("RES_strUploadFail", resourceCulture);
            }
        }
        
        public static string RES_strUriLansadexWorld {
            get {
                return ResourceManager.GetString("RES_strUriLansadexWorld", resourceCulture);
            }
        }
        
        public static string RES_strUriTelemetry {
            get {
                return ResourceManager.GetString("RES_strUriTelemetry", resourceCulture);
            }
        }
        
        public static string RES_strUsedCapa {
            get {
                return ResourceManager.GetString("RES_strUsedCapa", resourceCulture);
            }
        }
        
        public static string RES_strVersion {
            get {
                return ResourceManager.GetString("RES_strVersion", resourceCulture);
            }
        }
        
        public static string RES_strVersionNo {
            get {
                return ResourceManager.GetString("RES_strVersionNo", resourceCulture);
            }
        }
        
        public static string RES_strVisiblePhoto {
            get {
                return ResourceManager.GetString("RES_strVisiblePhoto", resourceCulture);
            }
        }
        
        public static string RES_strWaring_addaccounttile {
            get {
                return ResourceManager.GetString("RES_strWaring_addaccounttile", resourceCulture);
            }
        }
        
        public static string RES_strWaring_createuploaderpreset {
            get {
                return ResourceManager.GetString("RES_strWaring_createuploaderpreset", resourceCulture);
            }
        }
        
        public static string RES_strWarning {
            get {
                return ResourceManager.GetString("RES_strWarning", resourceCulture);
            }
        }
        
        public static string RES_strWarning_addaccount {
            get {
                return ResourceManager.GetString("RES_strWarning_addaccount", resourceCulture);
            }
        }
        
        public static string RES_strWarning_settguploadcaption {
            get {
                return ResourceManager.GetString("RES_strWarning_settguploadcaption", resourceCulture);
            }
        }
        
        public static string RES_strYes {
            get {
                return ResourceManager.GetString("RES_strYes", resourceCulture);
            }
        }
        
        public static string RES_v02_ImportTag {
            get {
                return ResourceManager.GetString("RES_v02_ImportTag", resourceCulture);
            }
        }
        
        public static string RES_v02_strArtist {
            get {
                return ResourceManager.GetString("RES_v02_strArtist", resourceCulture);
            }
        }

        public static string RES_v02_strAutoDetect {
            get {
                return ResourceManager.GetString("RES_v02_strAutoDetect", resourceCulture);
            }
        }
        
        public static string RES_v02_strCopyToFolder {
            get {
                return ResourceManager.GetString("RES_v02_strCopyToFolder", resourceCulture);
            }
        }
        
        public static string RES_v02_strDisplayLanguage {
            get {
                return ResourceManager.GetString("RES_v02_strDisplayLanguage", resourceCulture);
            }
        }
        
        public static string RES_v02_strEditProperties {
            get {
                return ResourceManager.GetString("RES_v02_strEditProperties", resourceCulture);
            }
        }
        
        public static string RES_v02_strErrorCopy {
            get {
                return ResourceManager.GetString("RES_v02_strErrorCopy", resourceCulture);
            }
        }
        
        public static string RES_v02_strErrorCopyDesc {
            get {
                return ResourceManager.GetString("RES_v02_strErrorCopyDesc", resourceCulture);
            }
        }
        
        public static string RES_v02_strFreeTex {
            get {
                return ResourceManager.GetString("RES_v02_strFreeTex", resourceCulture);
            }
        }
        
        public static string RES_v02_strFrom {
            get {
                return ResourceManager.GetString("RES_v02_strFrom", resourceCulture);
            }
        }
        
        public static string RES_v02_strMenuFile {
            get {
                return ResourceManager.GetString("RES_v02_strMenuFile", resourceCulture);
            }
        }
        
        public static string RES_v02_strMenuMetaData {
            get {
                return ResourceManager.GetString("RES_v02_strMenuMetaData", resourceCulture);
            }
        }
        
        public static string RES_v02_strMenuSettings {
            get {
                return ResourceManager.GetString("RES_v02_strMenuSettings", resourceCulture);
            }
        }
        
        public static string RES_v02_strMetaData {
            get {
                return ResourceManager.GetString("RES_v02_strMetaData", resourceCulture);
            }
        }
        
        public static string RES_v02_strMovie {
            get {
                return ResourceManager.GetString("RES_v02_strMovie", resourceCulture);
            }
        }
        
        public static string RES_v02_strNewSmartCatalog {
            get {
                return ResourceManager.GetString("RES_v02_strNewSmartCatalog", resourceCulture);
            }
        }
        
        public static string RES_v02_strOffline {
            get {
                return ResourceManager.GetString("RES_v02_strOffline", resourceCulture);
            }
        }
        
        public static string RES_v02_strOfflineSearch {
            get {
                return ResourceManager.GetString("RES_v02_strOfflineSearch", resourceCulture);
            }
        }
        
        public static string RES_v02_strPhoto {
            get {
                return ResourceManager.GetString("RES_v02_strPhoto", resourceCulture);
            }
        }
        
        public static string RES_v02_strRegisterFile {
            get {
                return ResourceManager.GetString("RES_v02_strRegisterFile", resourceCulture);
            }
        }
        
        public static string RES_v02_strRemoveExif {
            get {
                return ResourceManager.GetString("RES_v02_strRemoveExif", resourceCulture);
            }
        }
        
        public static string RES_v02_strResizeFile {
            get {
                return ResourceManager.GetString("RES_v02_strResizeFile", resourceCulture);
            }
        }
        
        public static string RES_v02_strSave {
            get {
                return ResourceManager.GetString("RES_v02_strSave", resourceCulture);
            }
        }
        
        public static string RES_v02_strSmartCatalog {
            get {
                return ResourceManager.GetString("RES_v02_strSmartCatalog", resourceCulture);
            }
        }
        
        public static string RES_v02_strTo {
            get {
                return ResourceManager.GetString("RES_v02_strTo", resourceCulture);
            }
        }
        
        public static string RES_v02_strTrashBox_neutral {
            get {
                return ResourceManager.GetString("RES_v02_strTrashBox_neutral", resourceCulture);
            }
        }
        
        public static string RES_v02_strUnknown {
            get {
                return ResourceManager.GetString("RES_v02_strUnknown", resourceCulture);
            }
        }
        
        public static string RES_v02_strWaringNoImportItem {
            get {
                return ResourceManager.GetString("RES_v02_strWaringNoImportItem", resourceCulture);
            }
        }
        
        public static string RES_v02_strWaringSmartName {
            get {
                return ResourceManager.GetString("RES_v02_strWaringSmartName", resourceCulture);
            }
        }
        
        public static string RES_v02_strWaringSmartNameDesc {
            get {
                return ResourceManager.GetString("RES_v02_strWaringSmartNameDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_addFiles {
            get {
                return ResourceManager.GetString("RES_v03_addFiles", resourceCulture);
            }
        }
        
        public static string RES_v03_BulkDeleteStart {
            get {
                return ResourceManager.GetString("RES_v03_BulkDeleteStart", resourceCulture);
            }
        }
        
        public static string RES_v03_BulkDifferent {
            get {
                return ResourceManager.GetString("RES_v03_BulkDifferent", resourceCulture);
            }
        }
        
        public static string RES_v03_BulkNoDifferent {
            get {
                return ResourceManager.GetString("RES_v03_BulkNoDifferent", resourceCulture);
            }
        }
        
        public static string RES_v03_deleteFiles {
            get {
                return ResourceManager.GetString("RES_v03_deleteFiles", resourceCulture);
            }
        }
        
        public static string RES_v03_FrameRate_12p {
            get {
                return ResourceManager.GetString("RES_v03_FrameRate_12p", resourceCulture);
            }
        }
        
        public static string RES_v03_FrameRate_15p {
            get {
                return ResourceManager.GetString("RES_v03_FrameRate_15p", resourceCulture);
            }
        }
        
        public static string RES_v03_FrameRate_2398p {
            get {
                return ResourceManager.GetString("RES_v03_FrameRate_2398p", resourceCulture);
            }
        }
        
        public static string RES_v03_FrameRate_24p {
            get {
                return ResourceManager.GetString("RES_v03_FrameRate_24p", resourceCulture);
            }
        }
        
        public static string RES_v03_FrameRate_25p {
            get {
                return ResourceManager.GetString("RES_v03_FrameRate_25p", resourceCulture);
            }
        }
        
        public static string RES_v03_FrameRate_2997p {
            get {
                return ResourceManager.GetString("RES_v03_FrameRate_2997p", resourceCulture);
            }
        }
        
        public static string RES_v03_FrameRate_30p {
            get {
                return ResourceManager.GetString("RES_v03_FrameRate_30p", resourceCulture);
            }
        }
        
        public static string RES_v03_FrameRate_50i {
            get {
                return ResourceManager.GetString("RES_v03_FrameRate_50i", resourceCulture);
            }
        }
        
        public static string RES_v03_FrameRate_50p {
            get {
                return ResourceManager.GetString("RES_v03_FrameRate_50p", resourceCulture);
            }
        }
        
        public static string RES_v03_FrameRate_5994i {
            get {
                return ResourceManager.GetString("RES_v03_FrameRate_5994i", resourceCulture);
            }
        }
        
        public static string RES_v03_FrameRate_5994p {
            get {
                return ResourceManager.GetString("RES_v03_FrameRate_5994p", resourceCulture);
            }
        }
        
        public static string RES_v03_FrameRate_60p {
            get {
                return ResourceManager.GetString("RES_v03_FrameRate_60p", resourceCulture);
            }
        }
        
        public static string RES_v03_hist_10000result {
            get {
                return ResourceManager.GetString("RES_v03_hist_10000result", resourceCulture);
            }
        }
        
        public static string RES_v03_hist_10result {
            get {
                return ResourceManager.GetString("RES_v03_hist_10result", resourceCulture);
            }
        }
        
        public static string RES_v03_hist_20000result {
            get {
                return ResourceManager.GetString("RES_v03_hist_20000result", resourceCulture);
            }
        }
        
        public static string RES_v03_hist_20result {
            get {
                return ResourceManager.GetString("RES_v03_hist_20result", resourceCulture);
            }
        }
        
        public static string RES_v03_hist_30000result {
            get {
                return ResourceManager.GetString("RES_v03_hist_30000result", resourceCulture);
            }
        }
        
        public static string RES_v03_hist_40000result {
            get {
                return ResourceManager.GetString("RES_v03_hist_40000result", resourceCulture);
            }
        }
        
        public static string RES_v03_hist_50000result {
            get {
                return ResourceManager.GetString("RES_v03_hist_50000result", resourceCulture);
            }
        }
        
        public static string RES_v03_hist_5result {
            get {
                return ResourceManager.GetString("RES_v03_hist_5result", resourceCulture);
            }
        }
        
        public static string RES_v03_strAbort {
            get {
                return ResourceManager.GetString("RES_v03_strAbort", resourceCulture);
            }
        }
        
        public static string RES_v03_strAddColumn {
            get {
                return ResourceManager.GetString("RES_v03_strAddColumn", resourceCulture);
            }
        }
        
        public static string RES_v03_strAddDeleteFolderDesc {
            get {
                return ResourceManager.GetString("RES_v03_strAddDeleteFolderDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_strAddFavoriteFolder {
            get {
                return ResourceManager.GetString("RES_v03_strAddFavoriteFolder", resourceCulture);
            }
        }
        
        public static string RES_v03_strAddFavoriteFolderFromPicker {
            get {
                return ResourceManager.GetString("RES_v03_strAddFavoriteFolderFromPicker", resourceCulture);
            }
        }
        
        public static string RES_v03_strAddfolderTolibrary {
            get {
                return ResourceManager.GetString("RES_v03_strAddfolderTolibrary", resourceCulture);
            }
        }
        
        public static string RES_v03_strAddLibrary {
            get {
                return ResourceManager.GetString("RES_v03_strAddLibrary", resourceCulture);
            }
        }
        
        public static string RES_v03_strAddRegisterandFavorite {
            get {
                return ResourceManager.GetString("RES_v03_strAddRegisterandFavorite", resourceCulture);
            }
        }
        
        public static string RES_v03_strAddRegisterandFavoriteRec {
            get {
                return ResourceManager.GetString("RES_v03_strAddRegisterandFavoriteRec", resourceCulture);
            }
        }
        
        public static string RES_v03_strAlreadyImported {
            get {
                return ResourceManager.GetString("RES_v03_strAlreadyImported", resourceCulture);
            }
        }
        
        public static string RES_v03_strAudio {
            get {
                return ResourceManager.GetString("RES_v03_strAudio", resourceCulture);
            }
        }
        
        public static string RES_v03_strBulkImport {
            get {
                return ResourceManager.GetString("RES_v03_strBulkImport", resourceCulture);
            }
        }
        
        public static string RES_v03_strBulkImportCancelBallon {
            get {
                return ResourceManager.GetString("RES_v03_strBulkImportCancelBallon", resourceCulture);
            }
        }
        
        public static string RES_v03_strBulkImportComfirm {
            get {
                return ResourceManager.GetString("RES_v03_strBulkImportComfirm", resourceCulture);
            }
        }
        
        public static string RES_v03_strBulkImportExistDesc {
            get {
                return ResourceManager.GetString("RES_v03_strBulkImportExistDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_strBulkImportSettings {
            get {
                return ResourceManager.GetString("RES_v03_strBulkImportSettings", resourceCulture);
            }
        }
        
        public static string RES_v03_strBulkImportStart {
            get {
                return ResourceManager.GetString("RES_v03_strBulkImportStart", resourceCulture);
            }
        }
        
        public static string RES_v03_strBulkImportStartBallon {
            get {
                return ResourceManager.GetString("RES_v03_strBulkImportStartBallon", resourceCulture);
            }
        }
        
        public static string RES_v03_strCancelBulkImportCaption {
            get {
                return ResourceManager.GetString("RES_v03_strCancelBulkImportCaption", resourceCulture);
            }
        }
        
        public static string RES_v03_strCancelBulkImportDesc {
            get {
                return ResourceManager.GetString("RES_v03_strCancelBulkImportDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_strCancelCopy {
            get {
                return ResourceManager.GetString("RES_v03_strCancelCopy", resourceCulture);
            }
        }
        
        public static string RES_v03_strCannotReg {
            get {
                return ResourceManager.GetString("RES_v03_strCannotReg", resourceCulture);
            }
        }
        
        public static string RES_v03_strCannotRegDesc {
            get {
                return ResourceManager.GetString("RES_v03_strCannotRegDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_strChannel {
            get {
                return ResourceManager.GetString("RES_v03_strChannel", resourceCulture);
            }
        }
        
        public static string RES_v03_strClipName {
            get {
                return ResourceManager.GetString("RES_v03_strClipName", resourceCulture);
            }
        }
        
        public static string RES_v03_strConfirm {
            get {
                return ResourceManager.GetString("RES_v03_strConfirm", resourceCulture);
            }
        }
        
        public static string RES_v03_strConfirming {
            get {
                return ResourceManager.GetString("RES_v03_strConfirming", resourceCulture);
            }
        }
        
        public static string RES_v03_strConfirmingDesc {
            get {
                return ResourceManager.GetString("RES_v03_strConfirmingDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_strConfirmNukeFiles {
            get {
                return ResourceManager.GetString("RES_v03_strConfirmNukeFiles", resourceCulture);
            }
        }
        
        public static string RES_v03_strCopyAllclip {
            get {
                return ResourceManager.GetString("RES_v03_strCopyAllclip", resourceCulture);
            }
        }
        
        public static string RES_v03_strCopyandReg {
            get {
                return ResourceManager.GetString("RES_v03_strCopyandReg", resourceCulture);
            }
        }
        
        public static string RES_v03_strCopyFileDesc {
            get {
                return ResourceManager.GetString("RES_v03_strCopyFileDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_strCreateCatalog {
            get {
                return ResourceManager.GetString("RES_v03_strCreateCatalog", resourceCulture);
            }
        }
        
        public static string RES_v03_strCreateCatalogRec {
            get {
                return ResourceManager.GetString("RES_v03_strCreateCatalogRec", resourceCulture);
            }
        }
        
        public static string RES_v03_strDelColumn {
            get {
                return ResourceManager.GetString("RES_v03_strDelColumn", resourceCulture);
            }
        }
        
        public static string RES_v03_strDeleteAlbum {
            get {
                return ResourceManager.GetString("RES_v03_strDeleteAlbum", resourceCulture);
            }
        }
        
        public static string RES_v03_strDeleteFile {
            get {
                return ResourceManager.GetString("RES_v03_strDeleteFile", resourceCulture);
            }
        }
        
        public static string RES_v03_strDeleteFileAndAlbum {
            get {
                return ResourceManager.GetString("RES_v03_strDeleteFileAndAlbum", resourceCulture);
            }
        }
        
        public static string RES_v03_strDetails {
            get {
                return ResourceManager.GetString("RES_v03_strDetails", resourceCulture);
            }
        }
        
        public static string RES_v03_strEject {
            get {
                return ResourceManager.GetString("RES_v03_strEject", resourceCulture);
            }
        }
        
        public static string RES_v03_strEjectFail {
            get {
                return ResourceManager.GetString("RES_v03_strEjectFail", resourceCulture);
            }
        }
        
        public static string RES_v03_strEjectFailDesc {
            get {
                return ResourceManager.GetString("RES_v03_strEjectFailDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_strEndRegisterExist {
            get {
                return ResourceManager.GetString("RES_v03_strEndRegisterExist", resourceCulture);
            }
        }
        
        public static string RES_v03_strErrorDeleteBulkImport {
            get {
                return ResourceManager.GetString("RES_v03_strErrorDeleteBulkImport", resourceCulture);
            }
        }
        
        public static string RES_v03_strErrorDeleteBulkImportDesc {
            get {
                return ResourceManager.GetString("RES_v03_strErrorDeleteBulkImportDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_strErrorDeleteFileDesc {
            get {
                return ResourceManager.GetString("RES_v03_strErrorDeleteFileDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_strExt {
            get {
                return ResourceManager.GetString("RES_v03_strExt", resourceCulture);
            }
        }
        
        public static string RES_v03_strFailBulkImportCaption {
            get {
                return ResourceManager.GetString("RES_v03_strFailBulkImportCaption", resourceCulture);
            }
        }
        
        public static string RES_v03_strFailBulkImportCaptionDesc {
            get {
                return ResourceManager.GetString("RES_v03_strFailBulkImportCaptionDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_strFirstRegisterDesc {
            get {
                return ResourceManager.GetString("RES_v03_strFirstRegisterDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_strFrameRate {
            get {
                return ResourceManager.GetString("RES_v03_strFrameRate", resourceCulture);
            }
        }
        
        public static string RES_v03_strFrameSize {
            get {
                return ResourceManager.GetString("RES_v03_strFrameSize", resourceCulture);
            }
        }
        
        public static string RES_v03_strFullScreenPostion {
            get {
                return ResourceManager.GetString("RES_v03_strFullScreenPostion", resourceCulture);
            }
        }
        
        public static string RES_v03_strGiga {
            get {
                return ResourceManager.GetString("RES_v03_strGiga", resourceCulture);
            }
        }
        
        public static string RES_v03_strHour {
            get {
                return ResourceManager.GetString("RES_v03_strHour", resourceCulture);
            }
        }
        
        public static string RES_v03_strHowtocopy {
            get {
                return ResourceManager.GetString("RES_v03_strHowtocopy", resourceCulture);
            }
        }
        
        public static string RES_v03_strHowtocopy_register {
            get {
                return ResourceManager.GetString("RES_v03_strHowtocopy_register", resourceCulture);
            }
        }
        
        public static string RES_v03_strID {
            get {
                return ResourceManager.GetString("RES_v03_strID", resourceCulture);
            }
        }
        
        public static string RES_v03_strImportAndRegister {
            get {
                return ResourceManager.GetString("RES_v03_strImportAndRegister", resourceCulture);
            }
        }
        
        public static string RES_v03_strImportAndRegister_warningDialog {
            get {
                return ResourceManager.GetString("RES_v03_strImportAndRegister_warningDialog", resourceCulture);
            }
        }
        
        public static string RES_v03_strImportCancel {
            get {
                return ResourceManager.GetString("RES_v03_strImportCancel", resourceCulture);
            }
        }
        
        public static string RES_v03_strImportedDate {
            get {
                return ResourceManager.GetString("RES_v03_strImportedDate", resourceCulture);
            }
        }
        
        public static string RES_v03_strImportedHistory {
            get {
                return ResourceManager.GetString("RES_v03_strImportedHistory", resourceCulture);
            }
        }
        
        public static string RES_v03_strImportedName {
            get {
                return ResourceManager.GetString("RES_v03_strImportedName", resourceCulture);
            }
        }
        
        public static string RES_v03_strImportHistory_bulkVerify {
            get {
                return ResourceManager.GetString("RES_v03_strImportHistory_bulkVerify", resourceCulture);
            }
        }
        
        public static string RES_v03_strImportHistory_Deletebulk {
            get {
                return ResourceManager.GetString("RES_v03_strImportHistory_Deletebulk", resourceCulture);
            }
        }
        
        public static string RES_v03_strImportHistorySearch {
            get {
                return ResourceManager.GetString("RES_v03_strImportHistorySearch", resourceCulture);
            }
        }
        
        public static string RES_v03_strImportHistorySearch2 {
            get {
                return ResourceManager.GetString("RES_v03_strImportHistorySearch2", resourceCulture);
            }
        }
        
        public static string RES_v03_strImportMediaType {
            get {
                return ResourceManager.GetString("RES_v03_strImportMediaType", resourceCulture);
            }
        }
        
        public static string RES_v03_strImportType {
            get {
                return ResourceManager.GetString("RES_v03_strImportType", resourceCulture);
            }
        }
        
        public static string RES_v03_strIsExistBulkImportedFile {
            get {
                return ResourceManager.GetString("RES_v03_strIsExistBulkImportedFile", resourceCulture);
            }
        }
        
        public static string RES_v03_strKiro {
            get {
                return ResourceManager.GetString("RES_v03_strKiro", resourceCulture);
            }
        }
        
        public static string RES_v03_strLevelMeterSetting {
            get {
                return ResourceManager.GetString("RES_v03_strLevelMeterSetting", resourceCulture);
            }
        }
        
        public static string RES_v03_strLevelMeterSettingPos {
            get {
                return ResourceManager.GetString("RES_v03_strLevelMeterSettingPos", resourceCulture);
            }
        }
        
        public static string RES_v03_strLibrary {
            get {
                return ResourceManager.GetString("RES_v03_strLibrary", resourceCulture);
            }
        }
        
        public static string RES_v03_strMega {
            get {
                return ResourceManager.GetString("RES_v03_strMega", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuAddfolderTolibrary {
            get {
                return ResourceManager.GetString("RES_v03_strMenuAddfolderTolibrary", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuClipName {
            get {
                return ResourceManager.GetString("RES_v03_strMenuClipName", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuDeleteFile {
            get {
                return ResourceManager.GetString("RES_v03_strMenuDeleteFile", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuFrameRate {
            get {
                return ResourceManager.GetString("RES_v03_strMenuFrameRate", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuImportedDate {
            get {
                return ResourceManager.GetString("RES_v03_strMenuImportedDate", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuimportedName {
            get {
                return ResourceManager.GetString("RES_v03_strMenuimportedName", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuRemovedDate {
            get {
                return ResourceManager.GetString("RES_v03_strMenuRemovedDate", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortChannel {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortChannel", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortComment {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortComment", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortCreator {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortCreator", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortDuration {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortDuration", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortExt {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortExt", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortFavorite {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortFavorite", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortFilePath {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortFilePath", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortFileSize {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortFileSize", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortFrameSize {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortFrameSize", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortGSP {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortGSP", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortMaker {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortMaker", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortMolel {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortMolel", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortSampling {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortSampling", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuSortType {
            get {
                return ResourceManager.GetString("RES_v03_strMenuSortType", resourceCulture);
            }
        }
        
        public static string RES_v03_strMenuTrashBoxClean {
            get {
                return ResourceManager.GetString("RES_v03_strMenuTrashBoxClean", resourceCulture);
            }
        }
        
        public static string RES_v03_strMinute {
            get {
                return ResourceManager.GetString("RES_v03_strMinute", resourceCulture);
            }
        }
        
        public static string RES_v03_strModeTouchSelection {
            get {
                return ResourceManager.GetString("RES_v03_strModeTouchSelection", resourceCulture);
            }
        }
        
        public static string RES_v03_strModeTouchSelectionRelease {
            get {
                return ResourceManager.GetString("RES_v03_strModeTouchSelectionRelease", resourceCulture);
            }
        }
        
        public static string RES_v03_strMonitor {
            get {
                return ResourceManager.GetString("RES_v03_strMonitor", resourceCulture);
            }
        }
        
        public static string RES_v03_strNotExits {
            get {
                return ResourceManager.GetString("RES_v03_strNotExits", resourceCulture);
            }
        }
        
        public static string RES_v03_strNumberOFClips {
            get {
                return ResourceManager.GetString("RES_v03_strNumberOFClips", resourceCulture);
            }
        }
        
        public static string RES_v03_strOpenWith {
            get {
                return ResourceManager.GetString("RES_v03_strOpenWith", resourceCulture);
            }
        }
        
        public static string RES_v03_strOSDSize {
            get {
                return ResourceManager.GetString("RES_v03_strOSDSize", resourceCulture);
            }
        }
        
        public static string RES_v03_strOSDSizeBig {
            get {
                return ResourceManager.GetString("RES_v03_strOSDSizeBig", resourceCulture);
            }
        }
        
        public static string RES_v03_strOSDSizeMid {
            get {
                return ResourceManager.GetString("RES_v03_strOSDSizeMid", resourceCulture);
            }
        }
        
        public static string RES_v03_strOSDSizeSml {
            get {
                return ResourceManager.GetString("RES_v03_strOSDSizeSml", resourceCulture);
            }
        }
        
        public static string RES_v03_strOutpuAll {
            get {
                return ResourceManager.GetString("RES_v03_strOutpuAll", resourceCulture);
            }
        }
        
        public static string RES_v03_strOutputFramerate {
            get {
                return ResourceManager.GetString("RES_v03_strOutputFramerate", resourceCulture);
            }
        }
        
        public static string RES_v03_strOutputOnlyXML {
            get {
                return ResourceManager.GetString("RES_v03_strOutputOnlyXML", resourceCulture);
            }
        }
        
        public static string RES_v03_strOutputToEdius {
            get {
                return ResourceManager.GetString("RES_v03_strOutputToEdius", resourceCulture);
            }
        }
        
        public static string RES_v03_strRating {
            get {
                return ResourceManager.GetString("RES_v03_strRating", resourceCulture);
            }
        }
        
        public static string RES_v03_strRefresh {
            get {
                return ResourceManager.GetString("RES_v03_strRefresh", resourceCulture);
            }
        }
        
        public static string RES_v03_strRegister {
            get {
                return ResourceManager.GetString("RES_v03_strRegister", resourceCulture);
            }
        }
        
        public static string RES_v03_strRemovedDate {
            get {
                return ResourceManager.GetString("RES_v03_strRemovedDate", resourceCulture);
            }
        }
        
        public static string RES_v03_strRemoveFavoriteFolder {
            get {
                return ResourceManager.GetString("RES_v03_strRemoveFavoriteFolder", resourceCulture);
            }
        }
        
        public static string RES_v03_strRemoveFromlibrary {
            get {
                return ResourceManager.GetString("RES_v03_strRemoveFromlibrary", resourceCulture);
            }
        }
        
        public static string RES_v03_strResigterDate {
            get {
                return ResourceManager.GetString("RES_v03_strResigterDate", resourceCulture);
            }
        }
        
        public static string RES_v03_strSameMonitor {
            get {
                return ResourceManager.GetString("RES_v03_strSameMonitor", resourceCulture);
            }
        }
        
        public static string RES_v03_strSampling {
            get {
                return ResourceManager.GetString("RES_v03_strSampling", resourceCulture);
            }
        }
        
        public static string RES_v03_strSaveError {
            get {
                return ResourceManager.GetString("RES_v03_strSaveError", resourceCulture);
            }
        }
        
        public static string RES_v03_strSecond {
            get {
                return ResourceManager.GetString("RES_v03_strSecond", resourceCulture);
            }
        }
        
        public static string RES_v03_strSelect4K {
            get {
                return ResourceManager.GetString("RES_v03_strSelect4K", resourceCulture);
            }
        }
        
        public static string RES_v03_strSelectHD {
            get {
                return ResourceManager.GetString("RES_v03_strSelectHD", resourceCulture);
            }
        }
        
        public static string RES_v03_strSelectionModeForTouch {
            get {
                return ResourceManager.GetString("RES_v03_strSelectionModeForTouch", resourceCulture);
            }
        }
        
        public static string RES_v03_strSelectOther {
            get {
                return ResourceManager.GetString("RES_v03_strSelectOther", resourceCulture);
            }
        }
        
        public static string RES_v03_strSelectSD {
            get {
                return ResourceManager.GetString("RES_v03_strSelectSD", resourceCulture);
            }
        }
        
        public static string RES_v03_strSelectToday {
            get {
                return ResourceManager.GetString("RES_v03_strSelectToday", resourceCulture);
            }
        }
        
        public static string RES_v03_strStart {
            get {
                return ResourceManager.GetString("RES_v03_strStart", resourceCulture);
            }
        }
        
        public static string RES_v03_strStartImport {
            get {
                return ResourceManager.GetString("RES_v03_strStartImport", resourceCulture);
            }
        }
        
        public static string RES_v03_strTrashBoxClean {
            get {
                return ResourceManager.GetString("RES_v03_strTrashBoxClean", resourceCulture);
            }
        }
        
        public static string RES_v03_strTrashBoxCleanDesc {
            get {
                return ResourceManager.GetString("RES_v03_strTrashBoxCleanDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_strTrashBoxCleanDesc2 {
            get {
                return ResourceManager.GetString("RES_v03_strTrashBoxCleanDesc2", resourceCulture);
            }
        }
        
        public static string RES_v03_strTrashBoxCleanDesc3 {
            get {
                return ResourceManager.GetString("RES_v03_strTrashBoxCleanDesc3", resourceCulture);
            }
        }
        
        public static string RES_v03_strType {
            get {
                return ResourceManager.GetString("RES_v03_strType", resourceCulture);
            }
        }
        
        public static string RES_v03_strUpdating {
            get {
                return ResourceManager.GetString("RES_v03_strUpdating", resourceCulture);
            }
        }
        
        public static string RES_v03_strUploadDesc {
            get {
                return ResourceManager.GetString("RES_v03_strUploadDesc", resourceCulture);
            }
        }
        
        public static string RES_v03_strVeriyResult {
            get {
                return ResourceManager.GetString("RES_v03_strVeriyResult", resourceCulture);
            }
        }
        
        public static string RES_v03_strWarningCreateAccount {
            get {
                return ResourceManager.GetString("RES_v03_strWarningCreateAccount", resourceCulture);
            }
        }
        
        public static string RES_v03_strWarningDeleteAlbum {
            get {
                return ResourceManager.GetString("RES_v03_strWarningDeleteAlbum", resourceCulture);
            }
        }
        
        public static string RES_v03_strWarningDeleteAlbums {
            get {
                return ResourceManager.GetString("RES_v03_strWarningDeleteAlbums", resourceCulture);
            }
        }
        
        public static string RES_v03_strWarningDeleteFile {
            get {
                return ResourceManager.GetString("RES_v03_strWarningDeleteFile", resourceCulture);
            }
        }
        
        public static string RES_v03_strWarningDeleteFiles {
            get {
                return ResourceManager.GetString("RES_v03_strWarningDeleteFiles", resourceCulture);
            }
        }
        
        public static string RES_v03_strWarningDeleteFilesAndAlbums {
            get {
                return ResourceManager.GetString("RES_v03_strWarningDeleteFilesAndAlbums", resourceCulture);
            }
        }
        
        public static string RES_v03_trFolder {
            get {
                return ResourceManager.GetString("RES_v03_trFolder", resourceCulture);
            }
        }
        
        public static string RES_v03_updateFiles {
            get {
                return ResourceManager.GetString("RES_v03_updateFiles", resourceCulture);
            }
        }
        
        public static string RES_v03_viewPage_Importhistory {
            get {
                return ResourceManager.GetString("RES_v03_viewPage_Importhistory", resourceCulture);
            }
        }
        
        public static string RES_v03_viewPage_ImporthistoryTorF {
            get {
                return ResourceManager.GetString("RES_v03_viewPage_ImporthistoryTorF", resourceCulture);
            }
        }
        
        public static string RES_v03_viewPage_page {
            get {
                return ResourceManager.GetString("RES_v03_viewPage_page", resourceCulture);
            }
        }
        
        public static string RES_v03_viewPage_TCmode {
            get {
                return ResourceManager.GetString("RES_v03_viewPage_TCmode", resourceCulture);
            }
        }
        
        public static string RES_v04_strExecuting {
            get {
                return ResourceManager.GetString("RES_v04_strExecuting", resourceCulture);
            }
        }
        
        public static string RES_v04_strHiddenItem {
            get {
                return ResourceManager.GetString("RES_v04_strHiddenItem", resourceCulture);
            }
        }
        
        public static string RES_v04_strRedoAddCatalog {
            get {
                return ResourceManager.GetString("RES_v04_strRedoAddCatalog", resourceCulture);
            }
        }
        
        public static string RES_v04_strUndoAddCatalog {
            get {
                return ResourceManager.GetString("RES_v04_strUndoAddCatalog", resourceCulture);
            }
        }
        
        public static string RES_v04_strVerifingData {
            get {
                return ResourceManager.GetString("RES_v04_strVerifingData", resourceCulture);
            }
        }
        
        public static string RES_v04_strWarningExitProgram {
            get {
                return ResourceManager.GetString("RES_v04_strWarningExitProgram", resourceCulture);
            }
        }
        
        public static string RES_v05_SETTING_GENERAL_strSnapshot {
            get {
                return ResourceManager.GetString("RES_v05_SETTING_GENERAL_strSnapshot", resourceCulture);
            }
        }
        
        public static string RES_v05_strCaptureFieldSetting {
            get {
                return ResourceManager.GetString("RES_v05_strCaptureFieldSetting", resourceCulture);
            }
        }
        
        public static string RES_v05_strClose {
            get {
                return ResourceManager.GetString("RES_v05_strClose", resourceCulture);
            }
        }
        
        public static string RES_v05_strConsistency {
            get {
                return ResourceManager.GetString("RES_v05_strConsistency", resourceCulture);
            }
        }
        
        public static string RES_v05_strDeskTopMode {
            get {
                return ResourceManager.GetString("RES_v05_strDeskTopMode", resourceCulture);
            }
        }
        
        public static string RES_v05_strDisplayMode {
            get {
                return ResourceManager.GetString("RES_v05_strDisplayMode", resourceCulture);
            }
        }
        
        public static string RES_v05_strEvenField {
            get {
                return ResourceManager.GetString("RES_v05_strEvenField", resourceCulture);
            }
        }
        
        public static string RES_v05_strExplanationTagForm {
            get {
                return ResourceManager.GetString("RES_v05_strExplanationTagForm", resourceCulture);
            }
        }
        
        public static string RES_v05_strFiltering {
            get {
                return ResourceManager.GetString("RES_v05_strFiltering", resourceCulture);
            }
        }
        
        public static string RES_v05_strFilteringAll {
            get {
                return ResourceManager.GetString("RES_v05_strFilteringAll", resourceCulture);
            }
        }
        
        public static string RES_v05_strFilteringMotion {
            get {
                return ResourceManager.GetString("RES_v05_strFilteringMotion", resourceCulture);
            }
        }
        
        public static string RES_v05_strFilteringNone {
            get {
                return ResourceManager.GetString("RES_v05_strFilteringNone", resourceCulture);
            }
        }
        
        public static string RES_v05_strFrame {
            get {
                return ResourceManager.GetString("RES_v05_strFrame", resourceCulture);
            }
        }
        
        public static string RES_v05_strMultipleValues {
            get {
                return ResourceManager.GetString("RES_v05_strMultipleValues", resourceCulture);
            }
        }
        
        public static string RES_v05_strNewPath {
            get {
                return ResourceManager.GetString("RES_v05_strNewPath", resourceCulture);
            }
        }
        
        public static string RES_v05_strOddField {
            get {
                return ResourceManager.GetString("RES_v05_strOddField", resourceCulture);
            }
        }
        
        public static string RES_v05_strQuality {
            get {
                return ResourceManager.GetString("RES_v05_strQuality", resourceCulture);
            }
        }
        
        public static string RES_v05_strRestoreOfflineFile {
            get {
                return ResourceManager.GetString("RES_v05_strRestoreOfflineFile", resourceCulture);
            }
        }
        
        public static string RES_v05_strRestroeOffline {
            get {
                return ResourceManager.GetString("RES_v05_strRestroeOffline", resourceCulture);
            }
        }
        
        public static string RES_v05_strSaveAsStillImage {
            get {
                return ResourceManager.GetString("RES_v05_strSaveAsStillImage", resourceCulture);
            }
        }
        
        public static string RES_v05_strSaveFileType {
            get {
                return ResourceManager.GetString("RES_v05_strSaveFileType", resourceCulture);
            }
        }
        
        public static string RES_v05_strSepcFolder {
            get {
                return ResourceManager.GetString("RES_v05_strSepcFolder", resourceCulture);
            }
        }
        
        public static string RES_v05_strTabletMode {
            get {
                return ResourceManager.GetString("RES_v05_strTabletMode", resourceCulture);
            }
        }
        
        public static string RES_v05_strWarningConsistency {
            get {
                return ResourceManager.GetString("RES_v05_strWarningConsistency", resourceCulture);
            }
        }
        
        public static string RES_v06_strAllChannel {
            get {
                return ResourceManager.GetString("RES_v06_strAllChannel", resourceCulture);
            }
        }
        
        public static string RES_v06_strColorBlue {
            get {
                return ResourceManager.GetString("RES_v06_strColorBlue", resourceCulture);
            }
        }
        
        public static string RES_v06_strColorRed {
            get {
                return ResourceManager.GetString("RES_v06_strColorRed", resourceCulture);
            }
        }
        
        public static string RES_v06_strColorWhite {
            get {
                return ResourceManager.GetString("RES_v06_strColorWhite", resourceCulture);
            }
        }
        
        public static string RES_v06_strColorYellow {
            get {
                return ResourceManager.GetString("RES_v06_strColorYellow", resourceCulture);
            }
        }
        
        public static string RES_v06_strDisplayColor {
            get {
                return ResourceManager.GetString("RES_v06_strDisplayColor", resourceCulture);
            }
        }
        
        public static string RES_v06_strEnablePosterFrame {
            get {
                return ResourceManager.GetString("RES_v06_strEnablePosterFrame", resourceCulture);
            }
        }
        
        public static string RES_v06_strErrorCheckLicense {
            get {
                return ResourceManager.GetString("RES_v06_strErrorCheckLicense", resourceCulture);
            }
        }
        
        public static string RES_v06_strErrorLaunchEdius {
            get {
                return ResourceManager.GetString("RES_v06_strErrorLaunchEdius", resourceCulture);
            }
        }
        
        public static string RES_v06_strMenuAudioLevelMeter {
            get {
                return ResourceManager.GetString("RES_v06_strMenuAudioLevelMeter", resourceCulture);
            }
        }
        
        public static string RES_v06_strMenuEndTimeCode {
            get {
                return ResourceManager.GetString("RES_v06_strMenuEndTimeCode", resourceCulture);
            }
        }
        
        public static string RES_v06_strMenuOverlay {
            get {
                return ResourceManager.GetString("RES_v06_strMenuOverlay", resourceCulture);
            }
        }
        
        public static string RES_v06_strMenuStartTimeCode {
            get {
                return ResourceManager.GetString("RES_v06_strMenuStartTimeCode", resourceCulture);
            }
        }
        
        public static string RES_v06_strMenuZebra {
            get {
                return ResourceManager.GetString("RES_v06_strMenuZebra", resourceCulture);
            }
        }
        
        public static string RES_v06_strOver {
            get {
                return ResourceManager.GetString("RES_v06_strOver", resourceCulture);
            }
        }
        
        public static string RES_v06_strPreviewQuality {
            get {
                return ResourceManager.GetString("RES_v06_strPreviewQuality", resourceCulture);
            }
        }
        
        public static string RES_v06_strUnder {
            get {
                return ResourceManager.GetString("RES_v06_strUnder", resourceCulture);
            }
        }
        
        public static string RES_v06_strZebraSetting {
            get {
                return ResourceManager.GetString("RES_v06_strZebraSetting", resourceCulture);
            }
        }
        
        public static string RES_v07_stGpxResultWindowTitle {
            get {
                return ResourceManager.GetString("RES_v07_stGpxResultWindowTitle", resourceCulture);
            }
        }
        
        public static string RES_v07_stradjustGpxTime {
            get {
                return ResourceManager.GetString("RES_v07_stradjustGpxTime", resourceCulture);
            }
        }
        
        public static string RES_v07_strCancelSequence {
            get {
                return ResourceManager.GetString("RES_v07_strCancelSequence", resourceCulture);
            }
        }
        
        public static string RES_v07_strCannotUploadFromat {
            get {
                return ResourceManager.GetString("RES_v07_strCannotUploadFromat", resourceCulture);
            }
        }
        
        public static string RES_v07_strColorSapceRaw {
            get {
                return ResourceManager.GetString("RES_v07_strColorSapceRaw", resourceCulture);
            }
        }
        
        public static string RES_v07_strComparingFiles {
            get {
                return ResourceManager.GetString("RES_v07_strComparingFiles", resourceCulture);
            }
        }
        
        public static string RES_v07_strDeleteGpxData {
            get {
                return ResourceManager.GetString("RES_v07_strDeleteGpxData", resourceCulture);
            }
        }
        
        public static string RES_v07_strDletedGpxInfo {
            get {
                return ResourceManager.GetString("RES_v07_strDletedGpxInfo", resourceCulture);
            }
        }
        
        public static string RES_v07_strDuplicateClips {
            get {
                return ResourceManager.GetString("RES_v07_strDuplicateClips", resourceCulture);
            }
        }
        
        public static string RES_v07_strDuplicateID {
            get {
                return ResourceManager.GetString("RES_v07_strDuplicateID", resourceCulture);
            }
        }
        
        public static string RES_v07_strErrorIncludeVideo {
            get {
                return ResourceManager.GetString("RES_v07_strErrorIncludeVideo", resourceCulture);
            }
        }
        
        public static string RES_v07_strErrorNeedSameFrameSize {
            get {
                return ResourceManager.GetString("RES_v07_strErrorNeedSameFrameSize", resourceCulture);
            }
        }
        
        public static string RES_v07_strFindSameFile {
            get {
                return ResourceManager.GetString("RES_v07_strFindSameFile", resourceCulture);
            }
        }
        
        public static string RES_v07_strGpxDate {
            get {
                return ResourceManager.GetString("RES_v07_strGpxDate", resourceCulture);
            }
        }
        
        public static string RES_v07_strGPXInfomationTitle {
            get {
                return ResourceManager.GetString("RES_v07_strGPXInfomationTitle", resourceCulture);
            }
        }
        
        public static string RES_v07_strHiddenClips {
            get {
                return ResourceManager.GetString("RES_v07_strHiddenClips", resourceCulture);
            }
        }
        
        public static string RES_v07_strHide {
            get {
                return ResourceManager.GetString("RES_v07_strHide", resourceCulture);
            }
        }
        
        public static string RES_v07_strLatitude {
            get {
                return ResourceManager.GetString("RES_v07_strLatitude", resourceCulture);
            }
        }
        
        public static string RES_v07_strLibrarySearch {
            get {
                return ResourceManager.GetString("RES_v07_strLibrarySearch", resourceCulture);
            }
        }
        
        public static string RES_v07_strLongitude {
            get {
                return ResourceManager.GetString("RES_v07_strLongitude", resourceCulture);
            }
        }
        
        public static string RES_v07_strMap {
            get {
                return ResourceManager.GetString("RES_v07_strMap", resourceCulture);
            }
        }
        
        public static string RES_v07_strMarked {
            get {
                return ResourceManager.GetString("RES_v07_strMarked", resourceCulture);
            }
        }
        
        public static string RES_v07_strMarkedClips {
            get {
                return ResourceManager.GetString("RES_v07_strMarkedClips", resourceCulture);
            }
        }
        
        public static string RES_v07_strMatchSearch {
            get {
                return ResourceManager.GetString("RES_v07_strMatchSearch", resourceCulture);
            }
        }
        
        public static string RES_v07_strModifyDate {
            get {
                return ResourceManager.GetString("RES_v07_strModifyDate", resourceCulture);
            }
        }
        
        public static string RES_v07_strReadGPX {
            get {
                return ResourceManager.GetString("RES_v07_strReadGPX", resourceCulture);
            }
        }
        
        public static string RES_v07_strRematching {
            get {
                return ResourceManager.GetString("RES_v07_strRematching", resourceCulture);
            }
        }
        
        public static string RES_v07_strSearchDup {
            get {
                return ResourceManager.GetString("RES_v07_strSearchDup", resourceCulture);
            }
        }
        
        public static string RES_v07_strSearchIn {
            get {
                return ResourceManager.GetString("RES_v07_strSearchIn", resourceCulture);
            }
        }
        
        public static string RES_v07_strSearchMode {
            get {
                return ResourceManager.GetString("RES_v07_strSearchMode", resourceCulture);
            }
        }
        
        public static string RES_v07_strSearchModeDesc {
            get {
                return ResourceManager.GetString("RES_v07_strSearchModeDesc", resourceCulture);
            }
        }
        
        public static string RES_v07_strSelected {
            get {
                return ResourceManager.GetString("RES_v07_strSelected", resourceCulture);
            }
        }
        
        public static string RES_v07_strSelectedCatalog {
            get {
                return ResourceManager.GetString("RES_v07_strSelectedCatalog", resourceCulture);
            }
        }
        
        public static string RES_v07_strSetSequence {
            get {
                return ResourceManager.GetString("RES_v07_strSetSequence", resourceCulture);
            }
        }
        
        public static string RES_v07_strSortDuplicateID {
            get {
                return ResourceManager.GetString("RES_v07_strSortDuplicateID", resourceCulture);
            }
        }
        
        public static string RES_v07_strSortHiddenItem {
            get {
                return ResourceManager.GetString("RES_v07_strSortHiddenItem", resourceCulture);
            }
        }
        
        public static string RES_v07_strStillSequence {
            get {
                return ResourceManager.GetString("RES_v07_strStillSequence", resourceCulture);
            }
        }
        
        public static string RES_v07_strThereSameNameTag {
            get {
                return ResourceManager.GetString("RES_v07_strThereSameNameTag", resourceCulture);
            }
        }
        
        public static string RES_v07_strUniqeID {
            get {
                return ResourceManager.GetString("RES_v07_strUniqeID", resourceCulture);
            }
        }
        
        public static string RES_v07_strUnSelected {
            get {
                return ResourceManager.GetString("RES_v07_strUnSelected", resourceCulture);
            }
        }
        
        public static string RES_v07_strUsingGeoDataInExif {
            get {
                return ResourceManager.GetString("RES_v07_strUsingGeoDataInExif", resourceCulture);
            }
        }
        
        public static string RES_v07_strWarningDeleteDup {
            get {
                return ResourceManager.GetString("RES_v07_strWarningDeleteDup", resourceCulture);
            }
        }
        
        public static string RES_v08_strChooseDefaltProgram {
            get {
                return ResourceManager.GetString("RES_v08_strChooseDefaltProgram", resourceCulture);
            }
        }
        
        public static string RES_v08_strDataBaseDifVersion {
            get {
                return ResourceManager.GetString("RES_v08_strDataBaseDifVersion", resourceCulture);
            }
        }
        
        public static string RES_v08_strHardware {
            get {
                return ResourceManager.GetString("RES_v08_strHardware", resourceCulture);
            }
        }
        
        public static string RES_v08_strHardwareMenu {
            get {
                return ResourceManager.GetString("RES_v08_strHardwareMenu", resourceCulture);
            }
        }
        
        public static string RES_v08_strOpenWithDialog {
            get {
                return ResourceManager.GetString("RES_v08_strOpenWithDialog", resourceCulture);
            }
        }
        
        public static string RES_v08_strUseHw {
            get {
                return ResourceManager.GetString("RES_v08_strUseHw", resourceCulture);
            }
        }
        
        public static string RES_v09_strCheckOfflineForExport {
            get {
                return ResourceManager.GetString("RES_v09_strCheckOfflineForExport", resourceCulture);
            }
        }
        
        public static string RES_v09_strCheckOfflineForExportError {
            get {
                return ResourceManager.GetString("RES_v09_strCheckOfflineForExportError", resourceCulture);
            }
        }
        
        public static string RES_v09_strClipDuration {
            get {
                return ResourceManager.GetString("RES_v09_strClipDuration", resourceCulture);
            }
        }
        
        public static string RES_v09_strClipVolume {
            get {
                return ResourceManager.GetString("RES_v09_strClipVolume", resourceCulture);
            }
        }
        
        public static string RES_v09_strCopyStoryboard {
            get {
                return ResourceManager.GetString("RES_v09_strCopyStoryboard", resourceCulture);
            }
        }
        
        public static string RES_v09_strCopyThisClip {
            get {
                return ResourceManager.GetString("RES_v09_strCopyThisClip", resourceCulture);
            }
        }
        
        public static string RES_v09_strCreateDate {
            get {
                return ResourceManager.GetString("RES_v09_strCreateDate", resourceCulture);
            }
        }
        
        public static string RES_v09_strCreateStoryboard {
            get {
                return ResourceManager.GetString("RES_v09_strCreateStoryboard", resourceCulture);
            }
        }
        
        public static string RES_v09_strDarkMode {
            get {
                return ResourceManager.GetString("RES_v09_strDarkMode", resourceCulture);
            }
        }
        
        public static string RES_v09_strDelete {
            get {
                return ResourceManager.GetString("RES_v09_strDelete", resourceCulture);
            }
        }
        
        public static string RES_v09_strEdit_AddClips {
            get {
                return ResourceManager.GetString("RES_v09_strEdit_AddClips", resourceCulture);
            }
        }
        
        public static string RES_v09_strEdit_CopyClips {
            get {
                return ResourceManager.GetString("RES_v09_strEdit_CopyClips", resourceCulture);
            }
        }
        
        public static string RES_v09_strEdit_DeleteClip {
            get {
                return ResourceManager.GetString("RES_v09_strEdit_DeleteClip", resourceCulture);
            }
        }
        
        public static string RES_v09_strEdit_MasterVolume {
            get {
                return ResourceManager.GetString("RES_v09_strEdit_MasterVolume", resourceCulture);
            }
        }
        
        public static string RES_v09_strEdit_MoveClip {
            get {
                return ResourceManager.GetString("RES_v09_strEdit_MoveClip", resourceCulture);
            }
        }
        
        public static string RES_v09_strEdit_RestoreClip {
            get {
                return ResourceManager.GetString("RES_v09_strEdit_RestoreClip", resourceCulture);
            }
        }
        
        public static string RES_v09_strEdit_SetClipVolume {
            get {
                return ResourceManager.GetString("RES_v09_strEdit_SetClipVolume", resourceCulture);
            }
        }
        
        public static string RES_v09_strEdit_SetIn {
            get {
                return ResourceManager.GetString("RES_v09_strEdit_SetIn", resourceCulture);
            }
        }
        
        public static string RES_v09_strEdit_SetOut {
            get {
                return ResourceManager.GetString("RES_v09_strEdit_SetOut", resourceCulture);
            }
        }
        
        public static string RES_v09_strEdit_stillDuration {
            get {
                return ResourceManager.GetString("RES_v09_strEdit_stillDuration", resourceCulture);
            }
        }
        
        public static string RES_v09_strErrorLicense_Invalid {
            get {
                return ResourceManager.GetString("RES_v09_strErrorLicense_Invalid", resourceCulture);
            }
        }
        
        public static string RES_v09_strErrorNumbarOfStoryboar {
            get {
                return ResourceManager.GetString("RES_v09_strErrorNumbarOfStoryboar", resourceCulture);
            }
        }
        
        public static string RES_v09_strEstimatedSize {
            get {
                return ResourceManager.GetString("RES_v09_strEstimatedSize", resourceCulture);
            }
        }
        
        public static string RES_v09_strExport {
            get {
                return ResourceManager.GetString("RES_v09_strExport", resourceCulture);
            }
        }
        
        public static string RES_v09_strExportFail {
            get {
                return ResourceManager.GetString("RES_v09_strExportFail", resourceCulture);
            }
        }
        
        public static string RES_v09_strFormat {
            get {
                return ResourceManager.GetString("RES_v09_strFormat", resourceCulture);
            }
        }
        
        public static string RES_v09_strFullscreenPreview {
            get {
                return ResourceManager.GetString("RES_v09_strFullscreenPreview", resourceCulture);
            }
        }
        
        public static string RES_v09_strHighQuality {
            get {
                return ResourceManager.GetString("RES_v09_strHighQuality", resourceCulture);
            }
        }
        
        public static string RES_v09_strHorizontal {
            get {
                return ResourceManager.GetString("RES_v09_strHorizontal", resourceCulture);
            }
        }
        
        public static string RES_v09_strHotoUse {
            get {
                return ResourceManager.GetString("RES_v09_strHotoUse", resourceCulture);
            }
        }
        
        public static string RES_v09_strImporter {
            get {
                return ResourceManager.GetString("RES_v09_strImporter", resourceCulture);
            }
        }
        
        public static string RES_v09_strInformation {
            get {
                return ResourceManager.GetString("RES_v09_strInformation", resourceCulture);
            }
        }
        
        public static string RES_v09_strInformationBoard {
            get {
                return ResourceManager.GetString("RES_v09_strInformationBoard", resourceCulture);
            }
        }
        
        public static string RES_v09_strInformationCheck {
            get {
                return ResourceManager.GetString("RES_v09_strInformationCheck", resourceCulture);
            }
        }
        
        public static string RES_v09_strInformationRSSURL {
            get {
                return ResourceManager.GetString("RES_v09_strInformationRSSURL", resourceCulture);
            }
        }
        
        public static string RES_v09_strLayout {
            get {
                return ResourceManager.GetString("RES_v09_strLayout", resourceCulture);
            }
        }
        
        public static string RES_v09_strLicenseInfo {
            get {
                return ResourceManager.GetString("RES_v09_strLicenseInfo", resourceCulture);
            }
        }
        
        public static string RES_v09_strLightMode {
            get {
                return ResourceManager.GetString("RES_v09_strLightMode", resourceCulture);
            }
        }
        
        public static string RES_v09_strMasterVolume {
            get {
                return ResourceManager.GetString("RES_v09_strMasterVolume", resourceCulture);
            }
        }
        
        public static string RES_v09_strMenuMyPage {
            get {
                return ResourceManager.GetString("RES_v09_strMenuMyPage", resourceCulture);
            }
        }
        
        public static string RES_v09_strMenuPreview {
            get {
                return ResourceManager.GetString("RES_v09_strMenuPreview", resourceCulture);
            }
        }
        
        public static string RES_v09_strMenuRegistEdiusID {
            get {
                return ResourceManager.GetString("RES_v09_strMenuRegistEdiusID", resourceCulture);
            }
        }
        
        public static string RES_v09_strMenuRegistSerialKey {
            get {
                return ResourceManager.GetString("RES_v09_strMenuRegistSerialKey", resourceCulture);
            }
        }
        
        public static string RES_v09_strModifiedDate {
            get {
                return ResourceManager.GetString("RES_v09_strModifiedDate", resourceCulture);
            }
        }
        
        public static string RES_v09_strName {
            get {
                return ResourceManager.GetString("RES_v09_strName", resourceCulture);
            }
        }
        
        public static string RES_v09_strNetworkError {
            get {
                return ResourceManager.GetString("RES_v09_strNetworkError", resourceCulture);
            }
        }
        
        public static string RES_v09_strNewStroyboard {
            get {
                return ResourceManager.GetString("RES_v09_strNewStroyboard", resourceCulture);
            }
        }
        
        public static string RES_v09_strNormalQuality {
            get {
                return ResourceManager.GetString("RES_v09_strNormalQuality", resourceCulture);
            }
        }
        
        public static string RES_v09_strNoSupport {
            get {
                return ResourceManager.GetString("RES_v09_strNoSupport", resourceCulture);
            }
        }
        
        public static string RES_v09_strNoSupportURL {
            get {
                return ResourceManager.GetString("RES_v09_strNoSupportURL", resourceCulture);
            }
        }
        
        public static string RES_v09_strNotExportSupport {
            get {
                return ResourceManager.GetString("RES_v09_strNotExportSupport", resourceCulture);
            }
        }
        
        public static string RES_v09_strNotExportSupportDesc {
            get {
                return ResourceManager.GetString("RES_v09_strNotExportSupportDesc", resourceCulture);
            }
        }
        
        public static string RES_V09_strNumberStoryboardURL {
            get {
                return ResourceManager.GetString("RES_V09_strNumberStoryboardURL", resourceCulture);
            }
        }
        
        public static string RES_v09_strOSD {
            get {
                return ResourceManager.GetString("RES_v09_strOSD", resourceCulture);
            }
        }
        
        public static string RES_v09_strPerformance {
            get {
                return ResourceManager.GetString("RES_v09_strPerformance", resourceCulture);
            }
        }
        
        public static string RES_v09_strPerformanceMenu {
            get {
                return ResourceManager.GetString("RES_v09_strPerformanceMenu", resourceCulture);
            }
        }
        
        public static string RES_v09_strPreset {
            get {
                return ResourceManager.GetString("RES_v09_strPreset", resourceCulture);
            }
        }
        
        public static string RES_v09_strQuality {
            get {
                return ResourceManager.GetString("RES_v09_strQuality", resourceCulture);
            }
        }
        
        public static string RES_v09_strRedo {
            get {
                return ResourceManager.GetString("RES_v09_strRedo", resourceCulture);
            }
        }
        
        public static string RES_v09_strRemoveThisStoryboard {
            get {
                return ResourceManager.GetString("RES_v09_strRemoveThisStoryboard", resourceCulture);
            }
        }
        
        public static string RES_v09_strRequireReboot {
            get {
                return ResourceManager.GetString("RES_v09_strRequireReboot", resourceCulture);
            }
        }
        
        public static string RES_v09_strSearchStoryboard {
            get {
                return ResourceManager.GetString("RES_v09_strSearchStoryboard", resourceCulture);
            }
        }
        
        public static string RES_v09_strSearchStoryCount {
            get {
                return ResourceManager.GetString("RES_v09_strSearchStoryCount", resourceCulture);
            }
        }
        
        public static string RES_v09_strStorybaorename {
            get {
                return ResourceManager.GetString("RES_v09_strStorybaorename", resourceCulture);
            }
        }
        
        public static string RES_v09_strStoryboard {
            get {
                return ResourceManager.GetString("RES_v09_strStoryboard", resourceCulture);
            }
        }
        
        public static string RES_v09_strStoryboardNumber {
            get {
                return ResourceManager.GetString("RES_v09_strStoryboardNumber", resourceCulture);
            }
        }
        
        public static string RES_v09_strStoryboardSettings {
            get {
                return ResourceManager.GetString("RES_v09_strStoryboardSettings", resourceCulture);
            }
        }
        
        public static string RES_v09_strTheme {
            get {
                return ResourceManager.GetString("RES_v09_strTheme", resourceCulture);
            }
        }
        
        public static string RES_v09_strTimecode {
            get {
                return ResourceManager.GetString("RES_v09_strTimecode", resourceCulture);
            }
        }
        
        public static string RES_v09_strUndo {
            get {
                return ResourceManager.GetString("RES_v09_strUndo", resourceCulture);
            }
        }
        
        public static string RES_v09_strWarningAudio {
            get {
                return ResourceManager.GetString("RES_v09_strWarningAudio", resourceCulture);
            }
        }
        
        public static string RES_v09_strWarningDelete {
            get {
                return ResourceManager.GetString("RES_v09_strWarningDelete", resourceCulture);
            }
        }
        
        public static string RES_v09_strWarningNoEditItem {
            get {
                return ResourceManager.GetString("RES_v09_strWarningNoEditItem", resourceCulture);
            }
        }
        
        public static string RES_v09_strWarningUpto {
            get {
                return ResourceManager.GetString("RES_v09_strWarningUpto", resourceCulture);
            }
        }
        
        public static string RES_v09_strWebQuality {
            get {
                return ResourceManager.GetString("RES_v09_strWebQuality", resourceCulture);
            }
        }
        
        public static string RES_v09_strZebra {
            get {
                return ResourceManager.GetString("RES_v09_strZebra", resourceCulture);
            }
        }
        
        public static string RES_v09_stShowInSidebar {
            get {
                return ResourceManager.GetString("RES_v09_stShowInSidebar", resourceCulture);
            }
        }
        
        public static string RES_v09_stTCMode {
            get {
                return ResourceManager.GetString("RES_v09_stTCMode", resourceCulture);
            }
        }
        
        public static string RES_v09strNormal {
            get {
                return ResourceManager.GetString("RES_v09strNormal", resourceCulture);
            }
        }
        
        public static string RES_v10_strAbout {
            get {
                return ResourceManager.GetString("RES_v10_strAbout", resourceCulture);
            }
        }
        
        public static string RES_v10_strFeedback {
            get {
                return ResourceManager.GetString("RES_v10_strFeedback", resourceCulture);
            }
        }
        
        public static string RES_v10_strLearnMore {
            get {
                return ResourceManager.GetString("RES_v10_strLearnMore", resourceCulture);
            }
        }
        
        public static string RES_v10_strSendSQMTelemetry {
            get {
                return ResourceManager.GetString("RES_v10_strSendSQMTelemetry", resourceCulture);
            }
        }
        
        public static string RES_v11_strAudioTab {
            get {
                return ResourceManager.GetString("RES_v11_strAudioTab", resourceCulture);
            }
        }
        
        public static string RES_v11_strBGM {
            get {
                return ResourceManager.GetString("RES_v11_strBGM", resourceCulture);
            }
        }
        
        public static string RES_v11_strBGMSettings {
            get {
                return ResourceManager.GetString("RES_v11_strBGMSettings", resourceCulture);
            }
        }
        
        public static string RES_v11_strEdit_DeleteBGMClip {
            get {
                return ResourceManager.GetString("RES_v11_strEdit_DeleteBGMClip", resourceCulture);
            }
        }
        
        public static string RES_v11_strEdit_DuplicateBGMClips {
            get {
                return ResourceManager.GetString("RES_v11_strEdit_DuplicateBGMClips", resourceCulture);
            }
        }
        
        public static string RES_v11_strEdit_MasterVolumeMute {
            get {
                return ResourceManager.GetString("RES_v11_strEdit_MasterVolumeMute", resourceCulture);
            }
        }
        
        public static string RES_v11_strEdit_MoveBGMClip {
            get {
                return ResourceManager.GetString("RES_v11_strEdit_MoveBGMClip", resourceCulture);
            }
        }
        
        public static string RES_v11_strEdit_RestoreBGMClip {
            get {
                return ResourceManager.GetString("RES_v11_strEdit_RestoreBGMClip", resourceCulture);
            }
        }
        
        public static string RES_v11_strEdit_SetBGMIntervalSec {
            get {
                return ResourceManager.GetString("RES_v11_strEdit_SetBGMIntervalSec", resourceCulture);
            }
        }
        
        public static string RES_v11_strEdit_SetBGMOffsetSec {
            get {
                return ResourceManager.GetString("RES_v11_strEdit_SetBGMOffsetSec", resourceCulture);
            }
        }
        
        public static string RES_v11_strEdit_SetBGMRepeat {
            get {
                return ResourceManager.GetString("RES_v11_strEdit_SetBGMRepeat", resourceCulture);
            }
        }
        
        public static string RES_v11_strEdit_SetBGMVolume {
            get {
                return ResourceManager.GetString("RES_v11_strEdit_SetBGMVolume", resourceCulture);
            }
        }
        
        public static string RES_v11_strEdit_SetBGMVolumeMute {
            get {
                return ResourceManager.GetString("RES_v11_strEdit_SetBGMVolumeMute", resourceCulture);
            }
        }
        
        public static string RES_v11_strEdit_SetFadeInSec {
            get {
                return ResourceManager.GetString("RES_v11_strEdit_SetFadeInSec", resourceCulture);
            }
        }
        
        public static string RES_v11_strEdit_SetFadeOutSec {
            get {
                return ResourceManager.GetString("RES_v11_strEdit_SetFadeOutSec", resourceCulture);
            }
        }
        
        public static string RES_v11_strFadeIn {
            get {
                return ResourceManager.GetString("RES_v11_strFadeIn", resourceCulture);
            }
        }
        
        public static string RES_v11_strFadeOut {
            get {
                return ResourceManager.GetString("RES_v11_strFadeOut", resourceCulture);
            }
        }
        
        public static string RES_v11_strInerval {
            get {
                return ResourceManager.GetString("RES_v11_strInerval", resourceCulture);
            }
        }
        
        public static string RES_v11_strOffset {
            get {
                return ResourceManager.GetString("RES_v11_strOffset", resourceCulture);
            }
        }
        
        public static string RES_v11_strQualityFull {
            get {
                return ResourceManager.GetString("RES_v11_strQualityFull", resourceCulture);
            }
        }
        
        public static string RES_v11_strRepeat {
            get {
                return ResourceManager.GetString("RES_v11_strRepeat", resourceCulture);
            }
        }
        
        public static string RES_v11_strVolume {
            get {
                return ResourceManager.GetString("RES_v11_strVolume", resourceCulture);
            }
        }
        
        public static string RES_v11_strWarningDeleteImportHistory {
            get {
                return ResourceManager.GetString("RES_v11_strWarningDeleteImportHistory", resourceCulture);
            }
        }
        
        public static string RES_v1111_strRestoreOfflineAsset {
            get {
                return ResourceManager.GetString("RES_v1111_strRestoreOfflineAsset", resourceCulture);
            }
        }
        
        public static string RES_v1111_strRestoring {
            get {
                return ResourceManager.GetString("RES_v1111_strRestoring", resourceCulture);
            }
        }
        
        public static string RES_v1111_strSearching {
            get {
                return ResourceManager.GetString("RES_v1111_strSearching", resourceCulture);
            }
        }
        
        public static string RES_v1112_strAspectRatio {
            get {
                return ResourceManager.GetString("RES_v1112_strAspectRatio", resourceCulture);
            }
        }
        
        public static string RES_v1112_strAudioSamplingRate {
            get {
                return ResourceManager.GetString("RES_v1112_strAudioSamplingRate", resourceCulture);
            }
        }
        
        public static string RES_v1112_strCannotCheckAssetConformance {
            get {
                return ResourceManager.GetString("RES_v1112_strCannotCheckAssetConformance", resourceCulture);
            }
        }
        
        public static string RES_v1112_strConfirmContinuation {
            get {
                return ResourceManager.GetString("RES_v1112_strConfirmContinuation", resourceCulture);
            }
        }
        
        public static string RES_v1112_strFieldOrder {
            get {
                return ResourceManager.GetString("RES_v1112_strFieldOrder", resourceCulture);
            }
        }
        
        public static string RES_v1112_strFileMatchFialed {
            get {
                return ResourceManager.GetString("RES_v1112_strFileMatchFialed", resourceCulture);
            }
        }
        
        public static string RES_v1112_strFileSize {
            get {
                return ResourceManager.GetString("RES_v1112_strFileSize", resourceCulture);
            }
        }
        
        public static string RES_v1112_strUpdateTime {
            get {
                return ResourceManager.GetString("RES_v1112_strUpdateTime", resourceCulture);
            }
        }
        
        public static string RES_v112_strExportCatalog {
            get {
                return ResourceManager.GetString("RES_v112_strExportCatalog", resourceCulture);
            }
        }
        
        public static string RES_v112_strExportStoryboard {
            get {
                return ResourceManager.GetString("RES_v112_strExportStoryboard", resourceCulture);
            }
        }
        
        public static string RES_v112_strSaveTo {
            get {
                return ResourceManager.GetString("RES_v112_strSaveTo", resourceCulture);
            }
        }
        
        public static string RES_v112_strWarningNoBGMs {
            get {
                return ResourceManager.GetString("RES_v112_strWarningNoBGMs", resourceCulture);
            }
        }
        
        public static string RES_v12_strEdit_SetVideoTrackVolume {
            get {
                return ResourceManager.GetString("RES_v12_strEdit_SetVideoTrackVolume", resourceCulture);
            }
        }
        
        public static string RES_v12_strEdit_SetVideoTrackVolumeMute {
            get {
                return ResourceManager.GetString("RES_v12_strEdit_SetVideoTrackVolumeMute", resourceCulture);
            }
        }
        
        public static string RES_v12_strEncoding {
            get {
                return ResourceManager.GetString("RES_v12_strEncoding", resourceCulture);
            }
        }
        
        public static string RES_v12_strVideo {
            get {
                return ResourceManager.GetString("RES_v12_strVideo", resourceCulture);
            }
        }
        
        public static string RES_v120_strAbove4K {
            get {
                return ResourceManager.GetString("RES_v120_strAbove4K", resourceCulture);
            }
        }
        
        public static string RES_v120_strAllDisplayDrive {
            get {
                return ResourceManager.GetString("RES_v120_strAllDisplayDrive", resourceCulture);
            }
        }
        
        public static string RES_v120_strAllItems {
            get {
                return ResourceManager.GetString("RES_v120_strAllItems", resourceCulture);
            }
        }
        
        public static string RES_v120_strAvailableDrive {
            get {
                return ResourceManager.GetString("RES_v120_strAvailableDrive", resourceCulture);
            }
        }
        
        public static string RES_v120_strClipSelection {
            get {
                return ResourceManager.GetString("RES_v120_strClipSelection", resourceCulture);
            }
        }
        
        public static string RES_v120_strColumnSettings {
            get {
                return ResourceManager.GetString("RES_v120_strColumnSettings", resourceCulture);
            }
        }
        
        public static string RES_V120_strDeleteImportHistory {
            get {
                return ResourceManager.GetString("RES_V120_strDeleteImportHistory", resourceCulture);
            }
        }
        
        public static string RES_v120_strDisplayAllClips {
            get {
                return ResourceManager.GetString("RES_v120_strDisplayAllClips", resourceCulture);
            }
        }
        
        public static string RES_v120_strDisplayedItems {
            get {
                return ResourceManager.GetString("RES_v120_strDisplayedItems", resourceCulture);
            }
        }
        
        public static string RES_v120_strExposureBias {
            get {
                return ResourceManager.GetString("RES_v120_strExposureBias", resourceCulture);
            }
        }
        
        public static string RES_v120_strFnumber {
            get {
                return ResourceManager.GetString("RES_v120_strFnumber", resourceCulture);
            }
        }
        
        public static string RES_v120_strFocalLength {
            get {
                return ResourceManager.GetString("RES_v120_strFocalLength", resourceCulture);
            }
        }
        
        public static string RES_v120_strInPoint {
            get {
                return ResourceManager.GetString("RES_v120_strInPoint", resourceCulture);
            }
        }
        
        public static string RES_v120_strISOSpeed {
            get {
                return ResourceManager.GetString("RES_v120_strISOSpeed", resourceCulture);
            }
        }
        
        public static string RES_v120_strLensModel {
            get {
                return ResourceManager.GetString("RES_v120_strLensModel", resourceCulture);
            }
        }
        
        public static string RES_v120_strNeedToReinstall {
            get {
                return ResourceManager.GetString("RES_v120_strNeedToReinstall", resourceCulture);
            }
        }
        
        public static string RES_v120_strOfflineClip {
            get {
                return ResourceManager.GetString("RES_v120_strOfflineClip", resourceCulture);
            }
        }
        
        public static string RES_v120_strOthers {
            get {
                return ResourceManager.GetString("RES_v120_strOthers", resourceCulture);
            }
        }
        
        public static string RES_v120_strOthers_2 {
            get {
                return ResourceManager.GetString("RES_v120_strOthers_2", resourceCulture);
            }
        }
        
        public static string RES_v120_strOutPoint {
            get {
                return ResourceManager.GetString("RES_v120_strOutPoint", resourceCulture);
            }
        }
        
        public static string RES_v120_strResetOrigin {
            get {
                return ResourceManager.GetString("RES_v120_strResetOrigin", resourceCulture);
            }
        }
        
        public static string RES_v120_strShutterSpeed {
            get {
                return ResourceManager.GetString("RES_v120_strShutterSpeed", resourceCulture);
            }
        }
        
        public static string RES_v120_strSplit {
            get {
                return ResourceManager.GetString("RES_v120_strSplit", resourceCulture);
            }
        }
        
        public static string RES_v120_strTrim {
            get {
                return ResourceManager.GetString("RES_v120_strTrim", resourceCulture);
            }
        }
        
        public static string RES_v120_strWhiteBalance {
            get {
                return ResourceManager.GetString("RES_v120_strWhiteBalance", resourceCulture);
            }
        }
        
        public static string RES_v120_strWhiteBalanceAuto {
            get {
                return ResourceManager.GetString("RES_v120_strWhiteBalanceAuto", resourceCulture);
            }
        }
        
        public static string RES_v120_strWhiteBalanceManual {
            get {
                return ResourceManager.GetString("RES_v120_strWhiteBalanceManual", resourceCulture);
            }
        }
        
        public static string RES_v120_strZoom {
            get {
                return ResourceManager.GetString("RES_v120_strZoom", resourceCulture);
            }
        }
        
        public static string RES_v130_strEdit_ReSubClip {
            get {
                return ResourceManager.GetString("RES_v130_strEdit_ReSubClip", resourceCulture);
            }
        }
        
        public static string RES_v130_strEdit_SetSubClip {
            get {
                return ResourceManager.GetString("RES_v130_strEdit_SetSubClip", resourceCulture);
            }
        }
        
        public static string RES_v130_strKey {
            get {
                return ResourceManager.GetString("RES_v130_strKey", resourceCulture);
            }
        }
        
        public static string RES_v130_strSelectedTag {
            get {
                return ResourceManager.GetString("RES_v130_strSelectedTag", resourceCulture);
            }
        }
        
        public static string RES_v130_strSubClip {
            get {
                return ResourceManager.GetString("RES_v130_strSubClip", resourceCulture);
            }
        }
        
        public static string RES_v130_strTagging {
            get {
                return ResourceManager.GetString("RES_v130_strTagging", resourceCulture);
            }
        }
        
        public static string RES_v140_strBypass {
            get {
                return ResourceManager.GetString("RES_v140_strBypass", resourceCulture);
            }
        }
        
        public static string RES_v140_strCodec {
            get {
                return ResourceManager.GetString("RES_v140_strCodec", resourceCulture);
            }
        }
        
        public static string RES_v140_strExportWarningNotIncludeHDR {
            get {
                return ResourceManager.GetString("RES_v140_strExportWarningNotIncludeHDR", resourceCulture);
            }
        }
        
        public static string RES_v140_strExportWarningNotSetHDR {
            get {
                return ResourceManager.GetString("RES_v140_strExportWarningNotSetHDR", resourceCulture);
            }
        }
        
        public static string RES_v140_strHardwareDecode {
            get {
                return ResourceManager.GetString("RES_v140_strHardwareDecode", resourceCulture);
            }
        }
        
        public static string RES_v140_strOtherOptions {
            get {
                return ResourceManager.GetString("RES_v140_strOtherOptions", resourceCulture);
            }
        }
        
        public static string RES_v140_strPreviewColorSpace {
            get {
                return ResourceManager.GetString("RES_v140_strPreviewColorSpace", resourceCulture);
            }
        }
        
        public static string RES_v140_strUsedOptions {
            get {
                return ResourceManager.GetString("RES_v140_strUsedOptions", resourceCulture);
            }
        }
        
        public static string RES_v140_strVideoRAW {
            get {
                return ResourceManager.GetString("RES_v140_strVideoRAW", resourceCulture);
            }
        }
        
        public static string RES_v150_strClosedCaption {
            get {
                return ResourceManager.GetString("RES_v150_strClosedCaption", resourceCulture);
            }
        }
        
        public static string RES_v150_strClosedCaption608 {
            get {
                return ResourceManager.GetString("RES_v150_strClosedCaption608", resourceCulture);
            }
        }
        
        public static string RES_v150_strClosedCaption608CC {
            get {
                return ResourceManager.GetString("RES_v150_strClosedCaption608CC", resourceCulture);
            }
        }
        
        public static string RES_v150_strClosedCaption708 {
            get {
                return ResourceManager.GetString("RES_v150_strClosedCaption708", resourceCulture);
            }
        }
        
        public static string RES_v150_strClosedCaption708Service {
            get {
                return ResourceManager.GetString("RES_v150_strClosedCaption708Service", resourceCulture);
            }
        }
        
        public static string RES_v150_strClosedCaptionShow {
            get {
                return ResourceManager.GetString("RES_v150_strClosedCaptionShow", resourceCulture);
            }
        }
        
        public static string RES_v150_strDoYouWanttoExport {
            get {
                return ResourceManager.GetString("RES_v150_strDoYouWanttoExport", resourceCulture);
            }
        }
        
        public static string RES_v150_strStream {
            get {
                return ResourceManager.GetString("RES_v150_strStream", resourceCulture);
            }
        }
        
        public static string RES_v151_strCuda {
            get {
                return ResourceManager.GetString("RES_v151_strCuda", resourceCulture);
            }
        }
        
        public static string RES_v151_strNoUse {
            get {
                return ResourceManager.GetString("RES_v151_strNoUse", resourceCulture);
            }
        }
        
        public static string RES_v151_strOpenCL {
            get {
                return ResourceManager.GetString("RES_v151_strOpenCL", resourceCulture);
            }
        }
        
        public static string RES_v151_strRedGPUMode {
            get {
                return ResourceManager.GetString("RES_v151_strRedGPUMode", resourceCulture);
            }
        }
        
        public static string RES_v160_strPatent {
            get {
                return ResourceManager.GetString("RES_v160_strPatent", resourceCulture);
            }
        }
        
        public static string RES_v160_strPatentDesc {
            get {
                return ResourceManager.GetString("RES_v160_strPatentDesc", resourceCulture);
            }
        }
        
        public static string RES_v160_strPatentURL {
            get {
                return ResourceManager.GetString("RES_v160_strPatentURL", resourceCulture);
            }
        }
        
        public static string RES_V161_strPreRes {
            get {
                return ResourceManager.GetString("RES_V161_strPreRes", resourceCulture);
            }
        }
        
        public static string RES_V161_strPreResHQ {
            get {
                return ResourceManager.GetString("RES_V161_strPreResHQ", resourceCulture);
            }
        }
        
        public static string RES_V161_strPreResLT {
            get {
                return ResourceManager.GetString("RES_V161_strPreResLT", resourceCulture);
            }
        }
        
        public static string RES_V161_strPreResProxy {
            get {
                return ResourceManager.GetString("RES_V161_strPreResProxy", resourceCulture);
            }
        }
        
        public static string RES_V170_str3before {
            get {
                return ResourceManager.GetString("RES_V170_str3before", resourceCulture);
            }
        }
        
        public static string RES_V170_strLoopPlay {
            get {
                return ResourceManager.GetString("RES_V170_strLoopPlay", resourceCulture);
            }
        }
        
        public static string RES_V170_strPlay {
            get {
                return ResourceManager.GetString("RES_V170_strPlay", resourceCulture);
            }
        }
        
        public static string RES_V170_strSnapshot {
            get {
                return ResourceManager.GetString("RES_V170_strSnapshot", resourceCulture);
            }
        }
        
        public static string RES_v171_strDeleteCurrentStoryboard {
            get {
                return ResourceManager.GetString("RES_v171_strDeleteCurrentStoryboard", resourceCulture);
            }
        }

        public static string RES_v171_strErrorCreateStoryboardDueToFrameRate {
            get {
                return ResourceManager.GetString("RES_v171_strErrorCreateStoryboardDueToFrameRate", resourceCulture);
            }
        }

        public static string RES_v171_strErrorCreateStoryboardDueToFrameRateDesc {
            get {
                return ResourceManager.GetString("RES_v171_strErrorCreateStoryboardDueToFrameRateDesc", resourceCulture);
            }
        }
        
        public static string RES_V171_strSendToXRE {
            get {
                return ResourceManager.GetString("RES_V171_strSendToXRE", resourceCulture);
            }
        }
        
        public static string RES_V171_strTranscode {
            get {
                return ResourceManager.GetString("RES_V171_strTranscode", resourceCulture);
            }
        }
        
        public static string RES_v171_strTranscode_errorPreset {
            get {
                return ResourceManager.GetString("RES_v171_strTranscode_errorPreset", resourceCulture);
            }
        }
        
        public static string RES_v171_strTranscode_errorTemplate {
            get {
                return ResourceManager.GetString("RES_v171_strTranscode_errorTemplate", resourceCulture);
            }
        }
        
        public static string RES_v171_strTranscodeError {
            get {
                return ResourceManager.GetString("RES_v171_strTranscodeError", resourceCulture);
            }
        }

        public static string RES_v171_strTranscodeFrameRateError {
            get {
                return ResourceManager.GetString("RES_v171_strTranscodeFrameRateError", resourceCulture);
            }
        }

        public static string Res_v171_strTranscodeSettingFile {
            get {
                return ResourceManager.GetString("Res_v171_strTranscodeSettingFile", resourceCulture);
            }
        }
        
        public static string Res_v171_strTranscodeTimecode {
            get {
                return ResourceManager.GetString("Res_v171_strTranscodeTimecode", resourceCulture);
            }
        }
        
        public static string RES_v171_strUseFFmpeg {
            get {
                return ResourceManager.GetString("RES_v171_strUseFFmpeg", resourceCulture);
            }
        }
        
        public static string RES_v171_strUseFFmpegImporter {
            get {
                return ResourceManager.GetString("RES_v171_strUseFFmpegImporter", resourceCulture);
            }
        }
        
        public static string RES_v173_strDarkModeLegacy {
            get {
                return ResourceManager.GetString("RES_v173_strDarkModeLegacy", resourceCulture);
            }
        }
        
        public static string RES_v190_strImportPanelDisable {
            get {
                return ResourceManager.GetString("RES_v190_strImportPanelDisable", resourceCulture);
            }
        }

        public static string RES_v190_strImportPanelDisable2 {
            get {
                return ResourceManager.GetString("RES_v190_strImportPanelDisable2", resourceCulture);
            }
        }
        
        public static string RES_v190_strShowTimecodeInThumbnail {
            get {
                return ResourceManager.GetString("RES_v190_strShowTimecodeInThumbnail", resourceCulture);
            }
        }
        
        public static string RES_vX1_continueRun {
            get {
                return ResourceManager.GetString("RES_vX1_continueRun", resourceCulture);
            }
        }
        
        public static string RES_vX1_ERROR_CONNECTSERVICE {
            get {
                return ResourceManager.GetString("RES_vX1_ERROR_CONNECTSERVICE", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigration {
            get {
                return ResourceManager.GetString("RES_vX1_stMigration", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigrationDesc_1 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_1", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigrationDesc_10 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_10", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigrationDesc_11 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_11", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigrationDesc_12 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_12", resourceCulture);
            }
        }

        public static string RES_vX1_stMigrationDesc_13 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_13", resourceCulture);
            }
        }

        public static string RES_vX1_stMigrationDesc_14 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_14", resourceCulture);
            }
        }

        public static string RES_vX1_stMigrationDesc_15 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_15", resourceCulture);
            }
        }

        public static string RES_vX1_stMigrationDesc_16 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_16", resourceCulture);
            }
        }

        public static string RES_vX1_stMigrationDesc_17 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_17", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigrationDesc_2 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_2", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigrationDesc_3 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_3", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigrationDesc_4 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_4", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigrationDesc_5 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_5", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigrationDesc_6 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_6", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigrationDesc_7 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_7", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigrationDesc_8 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_8", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigrationDesc_9 {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationDesc_9", resourceCulture);
            }
        }
        
        public static string RES_vX1_stMigrationTitle {
            get {
                return ResourceManager.GetString("RES_vX1_stMigrationTitle", resourceCulture);
            }
        }
        
        public static string RES_vX1_strAssetManagement {
            get {
                return ResourceManager.GetString("RES_vX1_strAssetManagement", resourceCulture);
            }
        }
        
        public static string RES_vX1_strColorRange {
            get {
                return ResourceManager.GetString("RES_vX1_strColorRange", resourceCulture);
            }
        }
        
        public static string RES_vX1_strDefaulTranscode {
            get {
                return ResourceManager.GetString("RES_vX1_strDefaulTranscode", resourceCulture);
            }
        }
        
        public static string RES_vX1_strExportPreset {
            get {
                return ResourceManager.GetString("RES_vX1_strExportPreset", resourceCulture);
            }
        }

        public static string RES_vX1_strExportPresetDesc {
            get {
                return ResourceManager.GetString("RES_vX1_strExportPresetDesc", resourceCulture);
            }
        }
        
        public static string RES_vX1_strFramelightXUse {
            get {
                return ResourceManager.GetString("RES_vX1_strFramelightXUse", resourceCulture);
            }
        }
        
        public static string RES_vX1_strImportAndRegister {
            get {
                return ResourceManager.GetString("RES_vX1_strImportAndRegister", resourceCulture);
            }
        }
        
        public static string RES_vX1_strImportOrRagistration {
            get {
                return ResourceManager.GetString("RES_vX1_strImportOrRagistration", resourceCulture);
            }
        }
        
        public static string RES_vX1_strImportTranscode {
            get {
                return ResourceManager.GetString("RES_vX1_strImportTranscode", resourceCulture);
            }
        }
        
        public static string RES_vX1_strJobMonitor {
            get {
                return ResourceManager.GetString("RES_vX1_strJobMonitor", resourceCulture);
            }
        }
        
        public static string RES_vX1_strMenuImportTranscode {
            get {
                return ResourceManager.GetString("RES_vX1_strMenuImportTranscode", resourceCulture);
            }
        }
        
        public static string RES_vX1_strMenuMigrationFunction {
            get {
                return ResourceManager.GetString("RES_vX1_strMenuMigrationFunction", resourceCulture);
            }
        }
        
        public static string RES_vX1_strNumberOfProject {
            get {
                return ResourceManager.GetString("RES_vX1_strNumberOfProject", resourceCulture);
            }
        }
        
        public static string RES_vX1_strReelName {
            get {
                return ResourceManager.GetString("RES_vX1_strReelName", resourceCulture);
            }
        }
        
        public static string RES_vX1_strRegisterTo {
            get {
                return ResourceManager.GetString("RES_vX1_strRegisterTo", resourceCulture);
            }
        }

        public static string RES_vX1_strShowEDIUSTree {
            get {
                return ResourceManager.GetString("RES_vX1_strShowEDIUSTree", resourceCulture);
            }
        }
        
        public static string RES_VX1_strSnapshortMenu {
            get {
                return ResourceManager.GetString("RES_VX1_strSnapshortMenu", resourceCulture);
            }
        }
        
        public static string RES_vX20_strFloatingUse {
            get {
                return ResourceManager.GetString("RES_vX20_strFloatingUse", resourceCulture);
            }
        }
        
        public static string RES_vX30_strComment {
            get {
                return ResourceManager.GetString("RES_vX30_strComment", resourceCulture);
            }
        }
        
        public static string RES_vX30_strIncludeFolder {
            get {
                return ResourceManager.GetString("RES_vX30_strIncludeFolder", resourceCulture);
            }
        }
        
        public static string RES_vX30_strLoading {
            get {
                return ResourceManager.GetString("RES_vX30_strLoading", resourceCulture);
            }
        }
        
        public static string RES_vX30_strMarker {
            get {
                return ResourceManager.GetString("RES_vX30_strMarker", resourceCulture);
            }
        }
    }
}

#pragma warning restore 1591
