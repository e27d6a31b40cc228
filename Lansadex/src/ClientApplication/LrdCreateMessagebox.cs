/*
 * Turns a message identifier into a configured LrdMessageBox, shows it and returns its dialog
 * result, keeping the newest box in a static field so later calls can reach it. createMessagebox
 * first maps the identifier to caption, title, description, icon and buttons. Most cases fill
 * plain locals, while the link-capable cases fill a MessageBoxContent object, and the path taken
 * decides which LrdMessageBox constructor is used. An optional button override and an owner window
 * are applied before Show is called with a display flag. Boxes shown with that flag false stay
 * referenced afterwards, so GetWindow and the two bulk-import update cases can still act on them;
 * every other box is released once its result has been read.
 */
using System;
using System.Linq;
using System.Windows;
using Days.JalveRio;
using Days.LrdConstant;
using System.Drawing;
using Days.Properties;

namespace Days.ClientApplication
{
    /// <summary>
    /// 우페인지 메세지 박스 생성 클래스
    /// </summary>
    public static class LrdCreateMessagebox
    {
        /// <summary>
        /// Newest box, shared by every call. It is assigned just before Show, so it points at the
        /// new box while Show runs. After Show returns it is cleared unless the box was shown with
        /// the display flag false. Any identifier other than BulkImport and BulkImportExistImage
        /// replaces it, even while an older box is still retained.
        /// </summary>
        static LrdMessageBox mbox;

        /// <summary>
        /// Returns the retained box, or null when the last box was released or none has been
        /// created yet, so callers must check for null.
        /// </summary>
        public static LrdMessageBox GetWindow()
        {
            return mbox;
        }

        /// <summary>
        /// 우페인지 메세지 박스 생성
        /// </summary>
        public static bool? createMessagebox(LrdCreateMessage msg, string str = null, MessageBoxButton? btn = null, Window win = null)
        {
            // Defaults for any field a case leaves untouched: empty strings, the error icon and a
            // single OK button. MEM_IMPORT_JSON, and any identifier without a case, keeps all of
            // them and so produces an empty error box with OK. The str argument is read only by
            // cases that need it, as a marker, a detail line or the whole description. When btn is
            // given it replaces the button set the case chose, and win becomes the owner.
            string caption = string.Empty;
            string title = string.Empty;
            string desc = string.Empty;
            System.Drawing.Icon icon = System.Drawing.SystemIcons.Error;
            MessageBoxButton button = MessageBoxButton.OK;
            string warning = string.Empty;
            string warningDeleteDup = null;
            // Passed to Show, and it also decides whether mbox is cleared after the call. Only
            // ErrorBulkImport and BULKIMPORT_EXPORT_OK_PROGRESS set it false, which keeps their
            // box in mbox.
            bool isDisplay = true;
            // Cleared only by BulkImportVerify. It is passed only to the constructor that takes
            // plain fields, so a disabled OK button is possible only on that path.
            bool okButtonEnable = true;
            // Set by the two progress cases so that LoadingStart runs on the box after Show.
            bool progressLoadingShow = false;
            // Stays null for the plain cases. Once a case fills it, the plain locals are ignored
            // and the box is built from this object, which can also carry a link text and a link
            // address.
            MessageBoxContent msgImport = null;

            // Each case fills either the plain locals or msgImport and then breaks. The two
            // bulk-import update cases instead return straight out of the method.
            switch (msg)
            {
                #region 정상 메세지

                // Confirmation cases use YesNo, so the user's answer comes back through the
                // returned nullable bool.
                case LrdCreateMessage.RemoveAlbumConfirm:
                    caption = Properties.Resources.RES_v03_strConfirm;
                    title = Properties.Resources.RES_strRemoveAlbum;
                    desc = Properties.Resources.RES_strRemoveAlbumDesc;
                    icon = System.Drawing.SystemIcons.Question;
                    button = MessageBoxButton.YesNo;
                    break;
                case LrdCreateMessage.RemoveSmartcatalogConfirm:
                    caption = Properties.Resources.RES_v03_strConfirm;
                    title = Properties.Resources.RES_strRemoveSmartAlbum;
                    desc = Properties.Resources.RES_strRemoveSmartAlbumDesc;
                    icon = System.Drawing.SystemIcons.Question;
                    button = MessageBoxButton.YesNo;
                    break;

                case LrdCreateMessage.TrashCleanCommandConfirm:
                    caption = Properties.Resources.RES_v03_strConfirm;
                    title = Properties.Resources.RES_v03_strTrashBoxClean;
                    // Two resource strings joined by a line break, so the description shows as two
                    // lines.
                    desc = Properties.Resources.RES_v03_strTrashBoxCleanDesc + Environment.NewLine + Properties.Resources.RES_v03_strTrashBoxCleanDesc2;
                    icon = System.Drawing.SystemIcons.Question;
                    button = MessageBoxButton.YesNo;
                    break;

                case LrdCreateMessage.EjectError:
                    caption = Properties.Resources.RES_strError;
                    title = Properties.Resources.RES_v03_strEjectFail;
                    desc = Properties.Resources.RES_v03_strEjectFailDesc;
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.RemoveAssetConfirm:
                    // The caller passes exactly "needWarningDup" in str to add the
                    // duplicate-deletion warning and switch to the Exclamation icon. Any other
                    // value, including null, keeps the Question icon and leaves that line out.
                    String dupStr = null;
                    if (str == "needWarningDup")
                    {
                        dupStr = Properties.Resources.RES_v07_strWarningDeleteDup;
                        icon = System.Drawing.SystemIcons.Exclamation;
                    }
                    else
                    {
                        icon = System.Drawing.SystemIcons.Question;
                    }
                    caption = Properties.Resources.RES_strWarning;
                    title = Properties.Resources.RES_strRemoveFile;
                    // With the marker, the description reads: removal text, duplicate warning,
                    // second removal text, one per line. Without the marker the middle line is
                    // skipped.
                    desc = Properties.Resources.RES_strRemoveFileDesc + Environment.NewLine;
                    if (!String.IsNullOrEmpty(dupStr)) desc += dupStr + Environment.NewLine;
                    desc += Properties.Resources.RES_strRemoveFileDesc2;
                    button = MessageBoxButton.YesNo;
                    break;
                // Sets nothing, so the box is built entirely from the defaults above.
                case LrdCreateMessage.MEM_IMPORT_JSON:
                    break;
                case LrdCreateMessage.ImportNoSelectWarning:
                    caption = Properties.Resources.RES_strApplication;
                    title = Properties.Resources.RES_strWarning;
                    desc = Properties.Resources.RES_v02_strWaringNoImportItem;
                    icon = System.Drawing.SystemIcons.Information;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.SaveSmartSearchNoNameWarning:
                    caption = Properties.Resources.RES_strWarning;
                    title = Properties.Resources.RES_v02_strWaringSmartName;
                    desc = Properties.Resources.RES_v02_strWaringSmartNameDesc;
                    icon = System.Drawing.SystemIcons.Information;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.CopyRegInformation:
                    caption = Properties.Resources.RES_strWarning;
                    title = Properties.Resources.RES_v03_strCopyandReg;
                    desc = Properties.Resources.RES_v03_strImportAndRegister_warningDialog;
                    icon = System.Drawing.SystemIcons.Information;
                    button = MessageBoxButton.YesNo;
                    break;
                case LrdCreateMessage.RegisterError:
                    caption = Properties.Resources.RES_strError;
                    title = Properties.Resources.RES_v03_strCannotReg;
                    desc = Properties.Resources.RES_v03_strCannotRegDesc;
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.FcpxmlSaveError:
                    caption = Properties.Resources.RES_strError;
                    title = Properties.Resources.RES_strError; ;
                    desc = Properties.Resources.RES_v03_strSaveError;
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.WindowInitError:
                    caption = Properties.Resources.RES_strError;
                    title = Properties.Resources.RES_strErrorMainWindowInit; ;
                    desc = Properties.Resources.RES_strErrorMainWindowInitDesc;
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.SameAccountWarning:
                    caption = Properties.Resources.RES_strApplication;
                    title = Properties.Resources.RES_strError; ;
                    desc = Properties.Resources.RES_v03_strWarningCreateAccount;
                    icon = System.Drawing.SystemIcons.Information;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.EMPTY_ACCOUNT:
                    caption = Properties.Resources.RES_strError;
                    title = Properties.Resources.RES_strWaring_addaccounttile; ;
                    desc = Properties.Resources.RES_strWarning_addaccount;
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.OK;
                    break;
                #endregion

                // Creates no box. It rewrites the caption, title, description and OK label of the
                // box still held in mbox, enables its buttons, and returns null. If mbox is null
                // nothing happens, and null is still returned. A target therefore exists only
                // while an earlier box's Show is running, or after a call shown with the display
                // flag false.
                case LrdCreateMessage.BulkImport:
                    if (mbox != null)
                    {
                        mbox.SetCaption(Resources.RES_v03_strConfirm);
                        mbox.SetTitle(Resources.RES_v03_strBulkImportStart);
                        mbox.SetDescription(Resources.RES_v03_strBulkImportComfirm);
                        mbox.SetOkButtonText(Resources.RES_v03_strStart);
                        mbox.SetButtonEnable(true);
                    }
                    return null;

                // Same update path as BulkImport but with a different description. It also returns
                // null without creating or showing anything.
                case LrdCreateMessage.BulkImportExistImage:
                    if (mbox != null)
                    {
                        mbox.SetCaption(Resources.RES_v03_strConfirm);
                        mbox.SetTitle(Resources.RES_v03_strBulkImportStart);
                        mbox.SetDescription(Resources.RES_v03_strBulkImportExistDesc);
                        mbox.SetOkButtonText(Resources.RES_v03_strStart);
                        mbox.SetButtonEnable(true);
                    }
                    return null;

                case LrdCreateMessage.CancelBulkImport:
                    caption = Resources.RES_v03_strConfirm;
                    title = Resources.RES_v03_strCancelBulkImportCaption;
                    desc = Resources.RES_v03_strCancelBulkImportDesc;
                    icon = System.Drawing.SystemIcons.Question;
                    button = MessageBoxButton.YesNo;
                    break;
                case LrdCreateMessage.ErrorBulkImport:
                    // str must be non-null here, since Split is called on it. For "a,b" the parts
                    // "a" and "b" become the two format arguments of the description.
                    String[] message = str.Split(',');
                    caption = Resources.RES_strError;
                    title = Resources.RES_v03_strFailBulkImportCaption;
                    // Any other part count, such as "a" or "a,b,c", skips the format, so the
                    // description stays empty.
                    if (message.Count() == 2)
                        desc = String.Format(Resources.RES_v03_strFailBulkImportCaptionDesc, message[0], message[1]);
                        
                    
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.OK;
                    // Shown with the display flag false, so this error box stays in mbox after the
                    // call, where GetWindow and the update cases can reach it.
                    isDisplay = false;
                    break;
                case LrdCreateMessage.BulkImportVerify:
                    caption = Resources.RES_v03_strConfirm;
                    title = Resources.RES_v03_strConfirming;
                    desc = Resources.RES_v03_strConfirmingDesc;
                    icon = System.Drawing.SystemIcons.Information;
                    // OK starts disabled through okButtonEnable, so Cancel is the only active
                    // button until something enables OK on the box.
                    button = MessageBoxButton.OKCancel;
                    okButtonEnable = false;
                    break;

                // Same marker handling as RemoveAssetConfirm, with the bulk-import notice placed
                // first. The lines are: notice, removal text, optional duplicate warning, second
                // removal text.
                case LrdCreateMessage.RemoveAssetConfirm_Imported:
                    String dupStrDup = null;
                    if (str == "needWarningDup")
                    {
                        dupStrDup = Properties.Resources.RES_v07_strWarningDeleteDup;
                        icon = System.Drawing.SystemIcons.Exclamation;
                    }
                    else
                    {
                        icon = System.Drawing.SystemIcons.Question;
                    }
                    caption = Properties.Resources.RES_strWarning;
                    title = Properties.Resources.RES_strRemoveFile;
                    desc = Resources.RES_v03_strIsExistBulkImportedFile + Environment.NewLine +
                        Properties.Resources.RES_strRemoveFileDesc + Environment.NewLine;
                    if (!String.IsNullOrEmpty(dupStrDup)) desc += dupStrDup + Environment.NewLine;
                    desc += Properties.Resources.RES_strRemoveFileDesc2;
                    button = MessageBoxButton.YesNo;
                    break;

                // Like the imported-file variant but without the general removal text. The lines
                // are: notice, optional duplicate warning, second removal text.
                case LrdCreateMessage.RENDITION_MEM_DEL:
                    String dupStrMem = null;
                    if (str == "needWarningDup")
                    {
                        dupStrMem = Properties.Resources.RES_v07_strWarningDeleteDup;
                        icon = System.Drawing.SystemIcons.Exclamation;
                    }
                    else
                    {
                        icon = System.Drawing.SystemIcons.Question;
                    }
                    caption = Properties.Resources.RES_strWarning;
                    title = Properties.Resources.RES_strRemoveFile;
                    desc = Resources.RES_v03_strIsExistBulkImportedFile + Environment.NewLine;
                    if (!String.IsNullOrEmpty(dupStrMem)) desc += dupStrMem + Environment.NewLine;
                    desc += Properties.Resources.RES_strRemoveFileDesc2;
                    button = MessageBoxButton.YesNo;
                    break;

                // Progress variant with OK only. It is shown with the display flag false, so the
                // box stays in mbox, and LoadingStart runs on it after Show.
                case LrdCreateMessage.BULKIMPORT_EXPORT_OK_PROGRESS:
                    caption = Resources.RES_v03_strConfirm;
                    title = Resources.RES_v03_strConfirming;
                    desc = Resources.RES_v03_strConfirmingDesc;
                    icon = System.Drawing.SystemIcons.Information;
                    button = MessageBoxButton.OK;
                    isDisplay = false;
                    progressLoadingShow = true;
                    break;
                // Progress variant with OK and Cancel. LoadingStart also runs, but the display
                // flag stays true, so the box is released from mbox once its result has been read.
                case LrdCreateMessage.BULKIMPORT_EXPORT_CANCEL_PROGRESS:
                    caption = Resources.RES_v03_strConfirm;
                    title = Resources.RES_v03_strConfirming;
                    desc = Resources.RES_v03_strConfirmingDesc;
                    icon = System.Drawing.SystemIcons.Information;
                    button = MessageBoxButton.OKCancel;
                    progressLoadingShow = true;
                    break;
                case LrdCreateMessage.ErrorBulkImportDelete:
                    caption = Resources.RES_strError;
                    title = Resources.RES_v03_strErrorDeleteBulkImport;
                    // str is appended on a new line after " :". For str "name" the last line reads
                    // " :name". A null str adds nothing after the colon, because string
                    // concatenation treats null as empty.
                    desc = Resources.RES_v03_strErrorDeleteBulkImportDesc + Environment.NewLine + " :" + str;
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.ErrorDeleteFiles:
                    caption = Resources.RES_strError;
                    title = Resources.RES_v03_strErrorDeleteBulkImport;
                    desc = Resources.RES_v03_strErrorDeleteFileDesc;
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.ConfirmEndBrowser:
                    caption = Resources.RES_v03_strConfirm;
                    title = Resources.RES_v03_strConfirm;
                    // Three lines: the running-items text, str after " :", then the exit warning.
                    // str is concatenated, so null simply leaves the middle line as " :".
                    desc = Resources.RES_v04_strExecuting + Environment.NewLine + " :" + str + Environment.NewLine + Resources.RES_v04_strWarningExitProgram;
                    icon = System.Drawing.SystemIcons.Question;
                    button = MessageBoxButton.YesNo;
                    break;
                case LrdCreateMessage.OfflineRestoreWarning:
                    caption = Resources.RES_strWarning;
                    title = Resources.RES_strWarning;
                    desc = Resources.RES_v05_strWarningConsistency;
                    icon = System.Drawing.SystemIcons.Warning;
                    button = MessageBoxButton.YesNo;
                    break;
                // Generic cases take str as the whole description, so a null str gives the box a
                // null description.
                case LrdCreateMessage.Warning:
                    caption = Resources.RES_strWarning;
                    title = Resources.RES_strWarning;
                    desc = str;
                    icon = System.Drawing.SystemIcons.Warning;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.Error:
                    caption = Resources.RES_strError;
                    title = Resources.RES_strError;
                    desc = str;
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.ErrorNotSupportVideoUpload:
                    caption = Resources.RES_strError;
                    title = Resources.RES_strError;
                    desc = Resources.RES_v07_strCannotUploadFromat;
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.UsingEXIFGEOData:
                    caption = Resources.RES_strWarning;
                    title = Resources.RES_strWarning;
                    desc = Resources.RES_v07_strUsingGeoDataInExif;
                    icon = System.Drawing.SystemIcons.Warning;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.GPXDataDelete:
                    caption = Resources.RES_strApplication;
                    title = Resources.RES_v07_strDletedGpxInfo;
                    desc = "";
                    icon = System.Drawing.SystemIcons.Information;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.ErrorSameTag:
                    caption = Resources.RES_strError;
                    title = Resources.RES_strTags;
                    desc = Resources.RES_v07_strThereSameNameTag;
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.OK;
                    break;

                // Unlike the marker-driven cases, this one always shows the duplicate warning and
                // the Exclamation icon, whatever str holds.
                case LrdCreateMessage.RemoveAssetConfirm_Duplicate:
                    caption = Resources.RES_strWarning;
                    title = Resources.RES_strRemoveFile;
                    desc = Resources.RES_v07_strWarningDeleteDup + Environment.NewLine + Resources.RES_strRemoveFileDesc2;
                    icon = System.Drawing.SystemIcons.Exclamation;
                    button = MessageBoxButton.YesNo;
                    break;

                #region 메타데이터 import

                case LrdCreateMessage.EditDeleteWarning:
                    caption = Resources.RES_strWarning;
                    title = Resources.RES_v09_strDelete;
                    desc = Resources.RES_v09_strWarningDelete;
                    icon = System.Drawing.SystemIcons.Warning;
                    button = MessageBoxButton.YesNo;
                    break;

                // From here on, cases that build a MessageBoxContent fill linkDesc and linkURL.
                // Only the content-based constructor receives these fields.
                case LrdCreateMessage.ErrorNotSupportExport:
                    msgImport = new MessageBoxContent();
                    msgImport.caption = Resources.RES_strError;
                    msgImport.title = Resources.RES_v09_strNotExportSupport;
                    msgImport.linkDesc = Resources.RES_v09_strNotExportSupportDesc;
                    msgImport.linkURL = Resources.RES_v09_strNoSupportURL;
                    msgImport.img = System.Drawing.SystemIcons.Error;
                    msgImport.button = MessageBoxButton.OK;
                    break;

                // Sets no description or link, only caption, title, icon and button.
                case LrdCreateMessage.ErrorExport:
                    msgImport = new MessageBoxContent();
                    msgImport.caption = Resources.RES_strError;
                    msgImport.title = Resources.RES_v09_strExportFail;
                    msgImport.img = System.Drawing.SystemIcons.Error;
                    msgImport.button = MessageBoxButton.OK;
                    break;

                case LrdCreateMessage.ErrorNumberOfSotryboard:
                    msgImport = new MessageBoxContent();
                    msgImport.caption = Resources.RES_strError;

                    // The title resource is formatted with the constant 3 as its only argument.
                    msgImport.title = String.Format(Resources.RES_v09_strErrorNumbarOfStoryboar, 3);
                    msgImport.linkDesc = Resources.RES_v09_strNotExportSupportDesc;
                    msgImport.linkURL = Resources.RES_V09_strNumberStoryboardURL;
                    msgImport.img = System.Drawing.SystemIcons.Error;
                    msgImport.button = MessageBoxButton.OK;

                    break;
                case LrdCreateMessage.ErrorNumberInSotryboard:
                    msgImport = new MessageBoxContent();
                    msgImport.caption = Resources.RES_strError;
                    msgImport.title = Resources.RES_strError;
                    msgImport.desc = Resources.RES_v09_strWarningUpto;
                    msgImport.img = System.Drawing.SystemIcons.Error;
                    msgImport.button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.ErrorNoSupportFormat:
                    msgImport = new MessageBoxContent();
                    msgImport.caption = Resources.RES_strError;
                    msgImport.title = Resources.RES_v09_strNoSupport;
                    msgImport.linkDesc = Resources.RES_v09_strNotExportSupportDesc;
                    msgImport.linkURL = Resources.RES_v09_strNoSupportURL;
                    msgImport.img = System.Drawing.SystemIcons.Error;
                    msgImport.button = MessageBoxButton.OK;
                    break;
                #endregion
                #region 메타데이터 export
                case LrdCreateMessage.ErrorNetwork:
                    caption = Resources.RES_strError;
                    title = Resources.RES_v09_strNetworkError;
                    desc = "";
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.ErrorStoryboareXMLExport:
                    caption = Resources.RES_strError;
                    title = Resources.RES_v09_strExportFail;
                    desc = str;
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.OK;
                    break;
                #endregion
                #region 메타데이터 유지
                case LrdCreateMessage.DeleteImporthistory:
                    caption = Resources.RES_v03_strConfirm;
                    title = Resources.RES_v09_strDelete;
                    desc = Resources.RES_v11_strWarningDeleteImportHistory;
                    icon = System.Drawing.SystemIcons.Question;
                    button = MessageBoxButton.YesNo;
                    break;
                #endregion
                // The same resource serves as both the link text and the link address.
                case LrdCreateMessage.PatentDisplay:
                    msgImport = new MessageBoxContent();
                    msgImport.caption = Resources.RES_v160_strPatent;
                    msgImport.title = Resources.RES_v160_strPatentDesc;
                    msgImport.img = System.Drawing.SystemIcons.Information;
                    msgImport.button = MessageBoxButton.OK;
                    msgImport.linkDesc = Resources.RES_v160_strPatentURL;
                    msgImport.linkURL = Resources.RES_v160_strPatentURL;
                    break;
              
                case LrdCreateMessage.ErrorXRETranscode:
                    msgImport = new MessageBoxContent();
                    msgImport.caption = Resources.RES_v171_strTranscodeError;
                    msgImport.title = Resources.RES_v171_strTranscodeError;
                    msgImport.img = System.Drawing.SystemIcons.Error;
                    msgImport.button = MessageBoxButton.OK;
                    // str becomes the whole description, as in the generic Error case, but through
                    // the content object.
                    msgImport.desc = str;
                    break;
                case LrdCreateMessage.TRANSCODE_FRAMERATE_ERROR:
                    msgImport = new MessageBoxContent();
                    msgImport.caption = Resources.RES_v171_strTranscodeError;
                    msgImport.title = Resources.RES_v171_strTranscodeFrameRateError;
                    msgImport.img = System.Drawing.SystemIcons.Error;
                    msgImport.button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.ErrorCreateStoryboardBecauseFrameRate:
                    msgImport = new MessageBoxContent();
                    msgImport.caption = Resources.RES_v09_strCreateStoryboard;
                    msgImport.title = Resources.RES_v171_strErrorCreateStoryboardDueToFrameRate;
                    msgImport.desc = Resources.RES_v171_strErrorCreateStoryboardDueToFrameRateDesc;
                    msgImport.img = System.Drawing.SystemIcons.Error;
                    msgImport.button = MessageBoxButton.OK;
                    break;
                case LrdCreateMessage.AssetServerError:
                    caption = Resources.RES_strError;
                    title = Resources.RES_strError;
                    // Three lines: the connection-error resource, a fixed service name between
                    // line breaks, then the RES_vX1_continueRun resource. YesNo hands the choice
                    // back to the caller.
                    desc = Resources.RES_vX1_ERROR_CONNECTSERVICE + "\r\n Chorus Hub Asset Store\r\n" + Resources.RES_vX1_continueRun;
                    icon = System.Drawing.SystemIcons.Error;
                    button = MessageBoxButton.YesNo;
                    break;
              default:
                    break;
            }

            // Exactly one of the two constructors runs. The btn override is applied on either path
            // after the case's choice. For example, RemoveAlbumConfirm with btn set to OKCancel
            // shows OK and Cancel instead of Yes and No.
            if (msgImport == null)
            {
                if (btn.HasValue) button = btn.Value;
                // Resources.Culture is passed on both paths, together with the texts chosen above.
                mbox = new LrdMessageBox(caption, title, desc, icon, button, warning, Resources.Culture, null, warningDeleteDup, okButtonEnable);
            }
            else
            {
                if (btn.HasValue) msgImport.button = btn.Value;
                // The content object carries its own button field, so the override is written into
                // it before construction.
                mbox = new LrdMessageBox(msgImport, Resources.Culture);
            }

            // Parent window 설정하여 tab 순서 문제 해결
            if (win != null)
                mbox.Owner = win;
            else
            {
                // win 파라미터가 null이면 MainWindow를 찾아서 Owner로 설정
                try
                {
                    // Application.Current is null when no WPF Application exists, and assigning
                    // Owner can throw. The empty catch turns any such failure into a box without
                    // an owner instead of an exception for the caller.
                    Window mainWin = Application.Current.MainWindow;
                    if (mainWin != null)
                        mbox.Owner = mainWin;
                }
                catch { }
            }

            // The owner is set before Show. Because mbox already points at this box, code that
            // runs during Show can find it through GetWindow.
            mbox.Show(isDisplay);

            // LoadingStart runs after Show has returned, on the same box.
            if (progressLoadingShow)
            {
                mbox.LoadingStart();
            }

            msgImport = null;
            // Read before mbox may be cleared, so the value always comes from the box created by
            // this call.
            var res = mbox.DialogResult;
            // Releases the static reference only for boxes shown with the display flag true. With
            // the flag false the box stays retained until a later call, other than the two update
            // cases, replaces it.
            if (isDisplay) mbox = null;
            return res;
        }
    }
}
