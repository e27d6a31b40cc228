/*
 * Identifies the message boxes the application creates. Removal confirmations come first, followed
 * by other confirmations and warnings, then mostly error messages. Every value is implicit,
 * counting from RemoveAlbumConfirm = 0 in declared order.
 */
namespace Days.LrdConstant
{
    public enum LrdCreateMessage
    {
        // クリーン、削除を含む
        RemoveAlbumConfirm,
        // クリーン、削除を含む
        RemoveSmartcatalogConfirm,
        // クリーン、削除を含む
        RemoveAssetConfirm,
        // インポート、お気に入り含む
        RemoveAssetConfirm_ImportedandFavorite,
        // インポートを含む
        RemoveAssetConfirm_Imported,
        // 重複を含む
        RemoveAssetConfirm_Duplicate,
        /// <summary>
        /// TrashCleanCommandConfirm is 6, coming right after the six removal confirmations above.
        /// </summary>
        TrashCleanCommandConfirm,
        CancelBulkImport,
        BulkImportExistImage,
        ConfirmEndBrowser,
        DeleteImporthistory,
        ImportNoSelectWarning,
        SaveSmartSearchNoNameWarning,
        SameAccountWarning,
        OfflineRestoreWarning,
        UsingEXIFGEOData,
        EditDeleteWarning,
        Warning,
        CopyRegInformation,
        CreateAccountIsNoSupportFileInforamtion,
        BulkImpotExistCheck,
        BulkImport,
        BulkImportVerify,
        BulkImportDelete,
        GPXDataDelete,
        PatentDisplay,
        /// <summary>
        /// From EjectError at 26 onward, most members name error messages; the generic Error member
        /// is 43.
        /// </summary>
        EjectError,
        RegisterError,
        FcpxmlSaveError,
        WindowInitError,
        ErrorBulkImport,
        ErrorBulkImportDelete,
        ErrorDeleteFiles,
        ErrorNotSupportVideoUpload,
        ErrorSameTag,
        ErrorNotSupportExport,
        ErrorExport,
        ErrorNumberOfSotryboard,
        ErrorNumberInSotryboard,
        ErrorNoSupportFormat,
        ErrorNetwork,
        ErrorStoryboareXMLExport,
        ErrorXRETranscode,
        Error,
        ErrorEXportFCPSameFramerate,
        ErrorCreateStoryboardBecauseFrameRate,
        AssetServerError,
        /// <summary>
        /// The last six members, MEM_IMPORT_JSON at 47 through TRANSCODE_FRAMERATE_ERROR at 52, use
        /// upper-case names but are numbered like the rest.
        /// </summary>
        MEM_IMPORT_JSON,
        EMPTY_ACCOUNT,
        RENDITION_MEM_DEL,
        BULKIMPORT_EXPORT_OK_PROGRESS,
        BULKIMPORT_EXPORT_CANCEL_PROGRESS,
        TRANSCODE_FRAMERATE_ERROR
    }
}
