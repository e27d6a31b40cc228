/*
 * Categories for smart criteria, numbered in declared order from Favorite = 0 to ClipName = 27.
 */
namespace Days.LrdConstant
{
    public enum LrdSmartCategory
    {
        Favorite,
        Date,
        Text,
        Album,
        Comment,
        File,
        Gps,
        Dup,
        Tag,
        Maker,
        Model,
        Artist,
        Extension,
        FrameSize,
        FrameRate,
        Duration,
        DataSize,
        Type,
        Seq,
        /// <summary>
        /// The camera-setting categories start here at 19. Their order differs from the matching
        /// LrdDetailColumnID members, so the two enums must be matched by name, never by casting.
        /// </summary>
        Fnumber,        // F値（絞り値）
        ISOSpeed,       // ISO感度
        LensModel,      // レンズモデル
        FocalLength,    // 焦点距離
        ShutterSpeed,   // シャッタースピード
        ExposureBias,   // 露出補正
        WhiteBalance,   // ホワイトバランス
        ColorSpace,      // カラースペース（Rec.709 / sRGB / SDRなど）
        ClipName



    }
}
