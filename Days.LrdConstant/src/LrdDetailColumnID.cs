namespace Days.LrdConstant
{
    /// <summary>
    /// Detail list column identifiers; Null is 0 for no column and ThumbNail starts at 1, so later
    /// members count up from there.
    /// </summary>
    public enum LrdDetailColumnID
    {
        /// <summary>
        /// サムネイルない
        /// </summary>
        Null = 0,
        /// <summary>
        /// サムネイル
        /// </summary>
        ThumbNail = 1,
        /// <summary>
        /// ファイル名
        /// </summary>
        FileName,
        /// <summary>
        /// ファイル形式
        /// </summary>
        FileType,
        /// <summary>
        /// 撮影日時
        /// </summary>
        TakenDate,
        /// <summary>
        /// デュレーション
        /// </summary>
        Duration,
        /// <summary>
        /// コメント
        /// </summary>
        Comment,
        /// <summary>
        /// お気に入り
        /// </summary>
        Favorite,
        /// <summary>
        /// ファイルパス
        /// </summary>
        FilePath,
        /// <summary>
        /// 登録日時
        /// </summary>
        RegsisterDate,
        /// <summary>
        /// ファイルサイズ
        /// </summary>
        FileSize,
        /// <summary>
        /// フレームサイズ
        /// </summary>
        FrameSize,
        /// <summary>
        /// タグ
        /// </summary>
        Tags,
        /// <summary>
        /// 作者
        /// </summary>
        Creator,
        /// <summary>
        /// メーカー
        /// </summary>
        Maker,
        /// <summary>
        /// Members from here on have no explicit values, so new columns must be appended to keep
        /// existing numbers stable.
        /// </summary>
        Model,
        Extension,
        RemovedDate,
        gps,
        FrameRate,
        CheckBox,
        AlreadyImported,
        ImportedDate,
        ImportedName,
        ImportCount,
        ImportID,
        DeletedDate,
        SamplingRate,
        Channel,
        MediaType,
        ImportType,
        ImportedPath,
        StartTimecode,
        DupGroupID,
        HiddenClip,
        EditThumbnail,
        EditSettings,
        StoryboardName,
        StoryboardDate,
        StoryboardDuration,
        StorybaordFramesize,
        StoryboardCount,
        EditClipDuration,
        /// <summary>
        /// Camera exposure columns, also offered as smart search categories in LrdSmartCategory.
        /// </summary>
        Fnumber,          // F値（絞り値）
        ISOSpeed,         // ISO感度
        ShutterSpeed,     // シャッタースピード
        WhiteBalance,     // ホワイトバランス
        FocalLength,      // 焦点距離
        LensModel,        // レンズモデル
        ExposureBias,     // 露出補正
        ColorSpace,       // カラースペース
        ClipName,         // クリップ名
        /// <summary>
        /// Separator is a divider entry in the column list rather than a data column.
        /// </summary>
        Other,
        Separator,        // 区切り線
        ClipColor,        // クリップカラー
        ReelName,         // リール名
        ColorRange,       // カラーレンジ
        LrdDetail_CMeta,
        LrdDetail_CAngleOFView,
        LrdDetail_CLibraryListNo,
        LrdDetail_EEndCut,
        LrdDetail_EAfterCut,
        LrdDetail_EAfterDuration,
        LrdDetail_EBeforeCut,
        LrdDetail_EBeforeDuration,
        LrdDetail_CModeDupe,
        LrdDetail_CNameFlagDupe,
        LrdDetail_COrigActualDuration,
        LrdDetail_CDurationBeforeEdit,
        /// <summary>
        /// The hidden-item column of the detail view (HiddenClip is its already-imported column).
        /// </summary>
        Offline,
        /// <summary>
        /// Two dummy columns, hidden with a width of zero outside the sidebars named for each.
        /// </summary>
        temp,
        Temp,
        Mut_Code,
    };
}
