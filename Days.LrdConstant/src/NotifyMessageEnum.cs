/*
 * Notification codes for registration, import, thumbnail and preview updates, markers, sorting,
 * uploads and offline restore. The values are implicit, running 0 to 57 in declared order.
 */
namespace Days.LrdConstant
{
    public enum NotifyMessageEnum
    {
        /// <summary>
        /// Notify_RegisterForImporting is 0 and Notify_UnRegisterForImporting is 1; each later code
        /// is one more than the line above it.
        /// </summary>
        Notify_RegisterForImporting,
        Notify_UnRegisterForImporting,
        Notify_UpdateThumbnailViewForPageUpdate,
        Notify_UpdateThumbnailViewFromChange,
        Notify_ClearPreview,
        Notify_LoadingBegin,
        Notify_LoadingEnd,
        Notify_SetPreviewImage,
        Notify_MarginSetting,
        Notify_SetSpecifiedAsset,
        Notify_SystemFolder_ThreadEnd,
        Notify_GetPosition,
        Notify_GetControlPosition,
        Notify_CreateMessageBox,
        Notify_DisVisiblePreviewCursor,
        Notify_ResetViewScrollPosition,
        Notify_ResetDetailThumbnailCache,
        Notify_UpdateThumbanil,
        Notify_ChangeSortButton,
        Notify_SetSelectedImageFile,
        Notify_UpdateAssetForCompFullscreen,
        Notify_UpdateAssetRotateForCompFullscreen,
        Notify_ChangeRegisteredItemDisplay,
        Notify_SettingMenu,
        Notify_RegisterClips,
        Notify_ImportClips,
        Notify_BulkImport,
        Notify_SetPropertyID,
        /// <summary>
        /// The four marker codes run from Notify_SetMarker at 28 to Notify_SelectionMarker at 31.
        /// </summary>
        Notify_SetMarker,
        Notify_UpdateMarker,
        Notify_UpdateMarkerId,
        Notify_SelectionMarker,
        Notify_ReloadWeb,
        Notify_KeyDown,
        Notify_DblClickFromBrowser,
        Notify_FullScreenHTML,
        Notify_Preview,
        Notify_ChangeSort,
        Notify_RegisterFile,
        Notify_UploadFiles,
        Notify_UploadMetaUpdate,
        Notify_CopyToFolder,
        Notify_SortMenuDisable,
        Notify_ShowErrorDialog,
        /// <summary>
        /// The three restore-related requests take 44 to 46.
        /// </summary>
        Notify_RequestChangeRestoreOfflineAssetsTarget,
        Notify_RequestChangeTargetPath,
        Notify_RequestStartRestoreAssets,
        Notify_NodeSelected,
        /// <summary>
        /// From HighlightClear at 48 the Notify_ prefix is dropped, but the numbering continues:
        /// f2m_Destructure is 56, and PreviewWindow2Mouse, the last member, is 57.
        /// </summary>
        HighlightClear,
        RemoveAllThumbnail,
        CheckForDuplicates,
        RequestProp,
        NMSG_DeleteStoryboardFromID,
        DetailView_Unloaded,
        HitParameterBtn,
        RefreshMarkerSlider,
        f2m_Destructure,
        PreviewWindow2Mouse
    }
}
