/*
 * Declares the integer enumerations the rest of the program uses for pixel buffers, timecode,
 * asset ordering, media devices, players and exporters. Nothing here runs: the types only fix the
 * numbers that callers store, pass and compare, so renumbering a member changes the meaning of any
 * value already held as a number. Several enums pack two things into one int. The ordering enums
 * put a sort key in the low bits and a descending bit at 1<<28, and the media pix enum keeps a
 * four-bit deinterlace method field beside single-bit flags. Others are plain bit sets combined
 * with |, and three pair a bit count with its fixed-point unit.
 */
#nullable disable


namespace EvnoTo
{
    /// <summary>
    /// Pairs a bit count with its unit, 4096 = 1&lt;&lt;12, so dividing by Unit matches shifting
    /// right by Bits: 6144 / 4096 = 1 remainder 2048, and 6144 &gt;&gt; 12 = 1. Unit is written as
    /// a literal, so changing Bits alone leaves Unit at 4096.
    /// </summary>
    public enum CtsPixAlphaConst {
        CtsPixAlphaConstBits = 12,
        CtsPixAlphaConstUnit = 4096, // =1<<CtsPixAlphaConstBits = 4096
    }

    /// <summary>
    /// Single-bit values meant to be or-ed together. The type has no [Flags] attribute, so ToString
    /// on an undeclared combination such as 1|8 = 9 prints "9" rather than names, while 12 and 48
    /// print their declared combined names.
    /// </summary>
    public enum CtsPixFlag {
        CtsPixFlagNoneBuffer = 0,
        CtsPixFlagCreateImageBuffer = 1,
        CtsPixFlagCreateAlphaBuffer = 2,
        CtsPixFlagCopyImageBuffer = 4,
        CtsPixFlagCopyAlphaBuffer = 8,
        CtsPixFlagCopyAllBuffer = 12, // = CTS_PIX_FLAG_COPY_IMAGE_BUFFER|CTS_PIX_FLAG_COPY_ALPHA_BUFFER = 12
        CtsPixFlagClearImageBuffer = 16,
        CtsPixFlagClearAlphaBuffer = 32,
        CtsPixFlagClearAllBuffer = 48, // = CTS_PIX_FLAG_CLEAR_IMAGE_BUFFER|CTS_PIX_FLAG_CLEAR_ALPHA_BUFFER = 48
        /// <summary>
        /// 64 is the next free bit after the two clear bits at 16 and 32, so it combines with every
        /// other flag without overlap.
        /// </summary>
        CtsPixFlagCopyRTMetadata = 64,
    }

    public enum CtsPixResamplingMethod {
        CtsPixResamplingMethodInvalid = 0,
        CtsPixResamplingMethodBilinear = 1,
        CtsPixResamplingMethodAreaAverage = 2,
        CtsPixResamplingMethodBicubic = 3,
        CtsPixResamplingMethodLanczos2 = 4,
        CtsPixResamplingMethodLanczos3 = 5,
        CtsPixResamplingMethodLanczos3Smoother = 6,
        CtsPixResamplingMethodLanczos3Sharper = 7,
    }

    /// <summary>
    /// Levels sit in the top two bits of a 16-bit range, so numeric order matches rank: Lowest 0
    /// &lt; User 0x8000 &lt; Administrator 0xC000 &lt; Highest 0xFFFF. The pattern 1&lt;&lt;14 =
    /// 0x4000 lies between Lowest and User and has no name.
    /// </summary>
    public enum CtsPropPagePermission {
        CtsPropPagePermissionLowest = (0<<14),
        CtsPropPagePermissionUser = (2<<14), // = 0x8000
        CtsPropPagePermissionAdministrator = (3<<14), // = 0xc000
        CtsPropPagePermissionHighest = 0xffff,
    }

    /// <summary>
    /// Value 5 is not declared, so casting 5 gives an unnamed value for which Enum.IsDefined is
    /// false. Invalid is -1, and the type's default, 0, is the 22i member rather than None.
    /// </summary>
    public enum CtsPulldownType {
        CtsPulldownTypeInvalid = -1,
        CtsPulldownType22i = 0,
        CtsPulldownTypeNone = 1,
        CtsPulldownType23i = 2,
        CtsPulldownType2332i = 3,
        CtsPulldownType23p = 4,
        CtsPulldownType22p = 6,
    }

    /// <summary>
    /// Uses the same bit-count and unit pairing as the alpha constants, but Unit is computed from
    /// Bits, so the two stay in step. Here 1&lt;&lt;13 = 8192, and 12288 is one unit plus 4096,
    /// half a unit.
    /// </summary>
    public enum CtsSampleFixedConst {
        CtsSampleFixedConstBits = 13,
        CtsSampleFixedConstUnit = (1<<CtsSampleFixedConstBits), // =0x2000
    }

    /// <summary>
    /// A 10-bit scale with 1024 per unit, again given as a literal rather than derived from Bits.
    /// For example, 1536 / 1024 is 1 remainder 512, one and a half units.
    /// </summary>
    public enum CtsSpeedRatioConst {
        CtsSpeedRatioConstBits = 10,
        CtsSpeedRatioConstUnit = 1024, // =1<<CtsSpeedRatioConstBits
    }

    /// <summary>
    /// -1 marks no format chosen, which leaves 0 for non-drop-frame; 0 is also what a
    /// zero-initialised field holds.
    /// </summary>
    public enum CtsTimeCodeFormatConst {
        CtsTimeCodeFormatConstUnspecified = -1,
        CtsTimeCodeFormatConstNonDropFrame = 0,
        CtsTimeCodeFormatConstDropFrame = 1,
    }

    /// <summary>
    /// Invalid (-1) and Unknown (0) are kept apart from the eight named rates. Those run 1 to 8 in
    /// rising order of the rate in their names, so within 1..8 a greater member names a higher
    /// rate.
    /// </summary>
    public enum CtsTimeCodeSystem {
        CtsTimeCodeSystemInvalid = -1,
        CtsTimeCodeSystemUnknown = 0,
        CtsTimeCodeSystem_23_976 = 1,
        CtsTimeCodeSystem_24 = 2,
        CtsTimeCodeSystem_25 = 3,
        CtsTimeCodeSystem_29_97 = 4,
        CtsTimeCodeSystem_30 = 5,
        CtsTimeCodeSystem_50 = 6,
        CtsTimeCodeSystem_59_94 = 7,
        CtsTimeCodeSystem_60 = 8,
    }

    /// <summary>
    /// Unspecified is 0, so a zero-initialised field reads as no standard rather than either named
    /// one.
    /// </summary>
    public enum CtsVideoStandard {
        CtsVideoStandardUnspecified = 0,
        CtsVideoStandardNtsc = 1,
        CtsVideoStandardPal = 2,
    }

    /// <summary>
    /// And is 0 and therefore the default operator for a zero-initialised field.
    /// </summary>
    public enum LrdArrayOperatorType {
        LrdArrayOperatorAnd = 0,
        LrdArrayOperatorOr = 1,
    }

    /// <summary>
    /// Holds a sort key in the low bits and a direction bit at 1&lt;&lt;28 in one int. Keys count
    /// up implicitly from ID = 1 to ColorSpace = 35. Testing value &amp; Descending gives the
    /// direction, and value &amp; ~Descending recovers the key: Name_Descending = 3 | 0x10000000 =
    /// 0x10000003 gives key 3. Inserting a key mid-list renumbers every later key.
    /// </summary>
    public enum LrdAssetOrderSetting {
        LrdAssetOrderSettingNone = 0,
        LrdAssetOrderSettingID,
        LrdAssetOrderSettingShootDate,
        LrdAssetOrderSettingName,
        LrdAssetOrderSettingRegisteredDate,
        LrdAssetOrderSettingRemoveDate,
        LrdAssetOrderSettingFavorite,
        LrdAssetOrderSettingType,
        LrdAssetOrderSettingDuration,
        LrdAssetOrderSettingComment,
        LrdAssetOrderSettingDataSize,
        LrdAssetOrderSettingURI,
        LrdAssetOrderSettingDeviceModelName,
        LrdAssetOrderSettingDeviceMakerName,
        LrdAssetOrderSettingCreator,
        LrdAssetOrderSettingFrameSize,
        LrdAssetOrderSettingExt,
        LrdAssetOrderSettingFrameRate,
        LrdAssetOrderSettingHaveGpsLocation,
        LrdAssetOrderSettingImportDate,
        LrdAssetOrderSettingImportName,
        LrdAssetOrderSettingDeleteDate,
        LrdAssetOrderSettingSamplingRate,
        LrdAssetOrderSettingChannel,
        LrdAssetOrderSettingTimeCode,
        LrdAssetOrderSettingGroupID,
        LrdAssetOrderSettingDisplay,
        LrdAssetOrderSettingCheckState,
        LrdAssetOrderSettingFNumber,
        LrdAssetOrderSettingISOSpeed,
        LrdAssetOrderSettingShutterSpeed,
        LrdAssetOrderSettingWhiteBalance,
        LrdAssetOrderSettingFocalLength,
        LrdAssetOrderSettingLensModel,
        LrdAssetOrderSettingExposureBiasValue,
        LrdAssetOrderSettingColorSpace,
        /// <summary>
        /// LastItem takes ColorSpace's value, 35. A key added after this line would implicitly get
        /// 36 while LastItem stays 35 unless it is reassigned. A member added after Descending
        /// without a value would get 0x10000001.
        /// </summary>
        LrdAssetOrderSettingLastItem = LrdAssetOrderSettingColorSpace, // Backward Compatibility
        LrdAssetOrderSettingDescending = (1 << 28), // = 0x10000000

        /// <summary>
        /// Each _Ascending alias equals the bare key, since ascending means the direction bit is
        /// absent, and each _Descending alias adds the bit. Because aliases share values,
        /// Enum.ToString and Enum.GetName may return any of the names bound to a value, so code
        /// that turns these values into names cannot rely on which one it gets.
        /// </summary>
        LrdAssetOrderSettingID_Ascending = LrdAssetOrderSettingID,
        LrdAssetOrderSettingID_Descending = LrdAssetOrderSettingID|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingShootDate_Ascending = LrdAssetOrderSettingShootDate,
        LrdAssetOrderSettingShootDate_Descending = LrdAssetOrderSettingShootDate|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingName_Ascending = LrdAssetOrderSettingName,
        LrdAssetOrderSettingName_Descending = LrdAssetOrderSettingName|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingRegisteredDate_Ascending = LrdAssetOrderSettingRegisteredDate,
        LrdAssetOrderSettingRegisteredDate_Descending = LrdAssetOrderSettingRegisteredDate|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingRemoveDate_Ascending = LrdAssetOrderSettingRemoveDate,
        LrdAssetOrderSettingRemoveDate_Descending = LrdAssetOrderSettingRemoveDate|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingFavorite_Ascending = LrdAssetOrderSettingFavorite,
        LrdAssetOrderSettingFavorite_Descending = LrdAssetOrderSettingFavorite|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingType_Ascending = LrdAssetOrderSettingType,
        LrdAssetOrderSettingType_Descending = LrdAssetOrderSettingType|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingDuration_Ascending = LrdAssetOrderSettingDuration,
        LrdAssetOrderSettingDuration_Descending = LrdAssetOrderSettingDuration|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingComment_Ascending = LrdAssetOrderSettingComment,
        LrdAssetOrderSettingComment_Descending = LrdAssetOrderSettingComment|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingDataSize_Ascending = LrdAssetOrderSettingDataSize,
        LrdAssetOrderSettingDataSize_Descending = LrdAssetOrderSettingDataSize|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingURI_Ascending = LrdAssetOrderSettingURI,
        LrdAssetOrderSettingURI_Descending = LrdAssetOrderSettingURI|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingDeviceModelName_Ascending = LrdAssetOrderSettingDeviceModelName,
        LrdAssetOrderSettingDeviceModelName_Descending = LrdAssetOrderSettingDeviceModelName|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingDeviceMakerName_Ascending = LrdAssetOrderSettingDeviceMakerName,
        LrdAssetOrderSettingDeviceMakerName_Descending = LrdAssetOrderSettingDeviceMakerName|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingCreator_Ascending = LrdAssetOrderSettingCreator,
        LrdAssetOrderSettingCreator_Descending = LrdAssetOrderSettingCreator|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingFrameSize_Ascending = LrdAssetOrderSettingFrameSize,
        LrdAssetOrderSettingFrameSize_Descending = LrdAssetOrderSettingFrameSize|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingExt_Ascending = LrdAssetOrderSettingExt,
        LrdAssetOrderSettingExt_Descending = LrdAssetOrderSettingExt|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingFrameRate_Ascending = LrdAssetOrderSettingFrameRate,
        LrdAssetOrderSettingFrameRate_Descending = LrdAssetOrderSettingFrameRate|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingHaveGpsLocation_Ascending = LrdAssetOrderSettingHaveGpsLocation,
        LrdAssetOrderSettingHaveGpsLocation_Descending = LrdAssetOrderSettingHaveGpsLocation|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingImportDate_Ascending = LrdAssetOrderSettingImportDate,
        LrdAssetOrderSettingImportDate_Descending = LrdAssetOrderSettingImportDate|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingImportName_Ascending = LrdAssetOrderSettingImportName,
        LrdAssetOrderSettingImportName_Descending = LrdAssetOrderSettingImportName|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingDeleteDate_Ascending = LrdAssetOrderSettingDeleteDate,
        LrdAssetOrderSettingDeleteDate_Descending = LrdAssetOrderSettingDeleteDate|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingSamplingRate_Ascending = LrdAssetOrderSettingSamplingRate,
        LrdAssetOrderSettingSamplingRate_Descending = LrdAssetOrderSettingSamplingRate|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingChannel_Ascending = LrdAssetOrderSettingChannel,
        LrdAssetOrderSettingChannel_Descending = LrdAssetOrderSettingChannel|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingTimeCode_Ascending = LrdAssetOrderSettingTimeCode,
        LrdAssetOrderSettingTimeCode_Descending = LrdAssetOrderSettingTimeCode|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingGroupID_Ascending = LrdAssetOrderSettingGroupID,
        LrdAssetOrderSettingGroupID_Descending = LrdAssetOrderSettingGroupID|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingDisplay_Ascending = LrdAssetOrderSettingDisplay,
        LrdAssetOrderSettingDisplay_Descending = LrdAssetOrderSettingDisplay|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingCheckState_Ascending = LrdAssetOrderSettingCheckState,
        LrdAssetOrderSettingCheckState_Descending = LrdAssetOrderSettingCheckState|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingFNumber_Ascending = LrdAssetOrderSettingFNumber,
        LrdAssetOrderSettingFNumber_Descending = LrdAssetOrderSettingFNumber|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingISOSpeed_Ascending = LrdAssetOrderSettingISOSpeed,
        LrdAssetOrderSettingISOSpeed_Descending = LrdAssetOrderSettingISOSpeed|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingShutterSpeed_Ascending = LrdAssetOrderSettingShutterSpeed,
        LrdAssetOrderSettingShutterSpeed_Descending = LrdAssetOrderSettingShutterSpeed|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingWhiteBalance_Ascending = LrdAssetOrderSettingWhiteBalance,
        LrdAssetOrderSettingWhiteBalance_Descending = LrdAssetOrderSettingWhiteBalance|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingFocalLength_Ascending = LrdAssetOrderSettingFocalLength,
        LrdAssetOrderSettingFocalLength_Descending = LrdAssetOrderSettingFocalLength|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingLensModel_Ascending = LrdAssetOrderSettingLensModel,
        LrdAssetOrderSettingLensModel_Descending = LrdAssetOrderSettingLensModel|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingExposureBiasValue_Ascending = LrdAssetOrderSettingExposureBiasValue,
        LrdAssetOrderSettingExposureBiasValue_Descending = LrdAssetOrderSettingExposureBiasValue|LrdAssetOrderSettingDescending,
        LrdAssetOrderSettingColorSpace_Ascending = LrdAssetOrderSettingColorSpace,
        LrdAssetOrderSettingColorSpace_Descending = LrdAssetOrderSettingColorSpace|LrdAssetOrderSettingDescending,
    }

    /// <summary>
    /// 0 means the orientation is unknown, and 1 to 8 name eight rotation and mirror cases. The
    /// plain rotations of 90, 180 and 270 are 6, 3 and 8, which is not numeric order, so values
    /// cannot be compared as angles.
    /// </summary>
    public enum LrdAssetOrientation {
        LrdAssetOrientationUnknown = 0,
        LrdAssetOrientationNormal = 1,
        LrdAssetOrientationFlipHorizontal = 2,
        LrdAssetOrientationRotate180 = 3,
        LrdAssetOrientationFlipVertical = 4,
        LrdAssetOrientationTranspose = 5,
        LrdAssetOrientationRotate90 = 6,
        LrdAssetOrientationTransverse = 7,
        LrdAssetOrientationRotate270 = 8,
    }

    /// <summary>
    /// Uses the same layout as the asset order enum. The key sits in the low bits, counting from ID
    /// = 1 to AssetCount = 3, and the direction bit is 1&lt;&lt;28.
    /// </summary>
    public enum LrdAssetTagOrderSetting {
        LrdAssetTagOrderSettingNone = 0,
        LrdAssetTagOrderSettingID,
        LrdAssetTagOrderSettingValue,
        /// <summary>
        /// By the number of assets carrying the tag (the client's tag search lists the most used
        /// first).
        /// </summary>
        LrdAssetTagOrderSettingAssetCount,
        LrdAssetTagOrderSettingDescending = (1 << 28), // = 0x10000000

        LrdAssetTagOrderSettingID_Ascending = LrdAssetTagOrderSettingID,
        LrdAssetTagOrderSettingID_Descending = LrdAssetTagOrderSettingID|LrdAssetTagOrderSettingDescending,
        LrdAssetTagOrderSettingValue_Ascending = LrdAssetTagOrderSettingValue,
        LrdAssetTagOrderSettingValue_Descending = LrdAssetTagOrderSettingValue|LrdAssetTagOrderSettingDescending,
        /// <summary>
        /// Only a descending alias is declared for AssetCount; its value is 3 | 0x10000000 =
        /// 0x10000003. Plain AssetCount, 3, carries no direction bit, so under this layout it reads
        /// as ascending.
        /// </summary>
        LrdAssetTagOrderSettingAssetCount_Descending = LrdAssetTagOrderSettingAssetCount|LrdAssetTagOrderSettingDescending,
    }

    /// <summary>
    /// Members are implicitly 0, 1 and 2, so a zero-initialised field reads as Movie; there is no
    /// unknown member.
    /// </summary>
    public enum LrdAssetType {
        Movie = 0,
        Still,
        Audio,
    }

    /// <summary>
    /// NormalClip is 0, so it is the default; StillSequenceClip takes 1 implicitly.
    /// </summary>
    public enum LrdClipType {
        NormalClip = 0,
        StillSequenceClip,
    }

    /// <summary>
    /// Values run from 0 to 5 implicitly in declaration order, and Original, at 0, is the default;
    /// reordering lines changes the numbers.
    /// </summary>
    public enum LrdCopyOption {
        LrdCopyOptionOriginal = 0,
        LrdCopyOptionDate,
        LrdCopyOptionDate_CameraModel,
        LrdCopyOptionDate_Device,
        LrdCopyOptionCameraModel_Date,
        LrdCopyOptionDevice_Date,
    }

    /// <summary>
    /// Bit flags combined with |. Software plus hardware encode is 1|2 = 3, and adding both HDR
    /// bits gives 15. None, 0, means no bit is set.
    /// </summary>
    public enum LrdExporterCapability {
        LrdExporterCapabilityNone = 0,
        LrdExporterCapabilitySoftwareEncode = 1,
        LrdExporterCapabilityHardwareEncode = 2,
        LrdExporterCapabilitySoftwareEncodeHDR = 4,
        LrdExporterCapabilityHardwareEncodeHDR = 8,
    }

    /// <summary>
    /// Codecs count 0 to 3 implicitly, and _LastParam repeats ProRes's 3, so the range from H264 to
    /// _LastParam inclusive holds four values. A codec appended after ProRes would get 4 while
    /// _LastParam stays 3 unless it is reassigned.
    /// </summary>
    public enum LrdExporterCodec {
        LrdExporterCodecH264 = 0,
        LrdExporterCodecH265,
        LrdExporterCodecHQX,
        LrdExporterCodecProRes,
        LrdExporterCodec_LastParam = LrdExporterCodecProRes,
    }

    /// <summary>
    /// Implicit 0 to 3, with Web at 0 as the default.
    /// </summary>
    public enum LrdExporterQuality {
        LrdExporterQualityWeb = 0,
        LrdExporterQualityNormal,
        LrdExporterQualityHigh,
        LrdExporterQualityProxy,
    }

    /// <summary>
    /// Only InternalBase has an explicit value. The three commands after it take 1001, 1002 and
    /// 1003 in declaration order, so inserting one between them shifts the rest.
    /// </summary>
    public enum LrdMediaCommandID {
        LrdMediaCommandID_InternalBase = 1000,
        LrdMediaCommandID_ImportLogVerify, // Verify Command of MediaMonitor
        LrdMediaCommandID_ImportLogDelete, // Delete Command of MediaMonitor
        LrdMediaCommandID_ImportLogExport, // Export Command of MediaMonitor
    }

    /// <summary>
    /// Explicit values split the space into ranges: 1 to 10 for the listed commands, System at 100
    /// for entries built as System plus an offset, and User at 200. RegisterK2Asset is System+0, so
    /// it equals System (100) and shares the name-lookup ambiguity of aliases. The offsets reach
    /// 107, which leaves 108 to 199 unused below User.
    /// </summary>
    public enum LrdMediaDeviceCommandID {
        LrdMediaDeviceCommandID_Invalid = 0,

        LrdMediaDeviceCommandID_RegisterToAssetStore = 1, // Register
        LrdMediaDeviceCommandID_TransferAndRegisterToAssetStore = 2, // Transfer and Register
        LrdMediaDeviceCommandID_TransferHiResToBin = 3, // Transfer HighRes file to Bin
        LrdMediaDeviceCommandID_TransferProxyToBin = 4, // Transfer Low Res file to Bin
        LrdMediaDeviceCommandID_OpenPlayer = 5, // Open Player
        LrdMediaDeviceCommandID_AddTimeline = 6, // Add Timeline window
        LrdMediaDeviceCommandID_ShowProperty = 7, // Show Property window
        LrdMediaDeviceCommandID_Delete = 8, // Delete
        LrdMediaDeviceCommandID_Refresh = 9, // Refresh
        LrdMediaDeviceCommandID_Eject = 10, // Eject

        LrdMediaDeviceCommandID_System = 100,
        LrdMediaDeviceCommandID_User = 200,

        LrdMediaDeviceCommandID_RegisterK2Asset = (LrdMediaDeviceCommandID_System+0),
        LrdMediaDeviceCommandID_RegisterK2AssetDefault = (LrdMediaDeviceCommandID_System+1),
        LrdMediaDeviceCommandID_RegisterK2AssetSetting = (LrdMediaDeviceCommandID_System+2),
        LrdMediaDeviceCommandID_BulkImportAndRegisterToAssetStore = (LrdMediaDeviceCommandID_System+3),
        LrdMediaDeviceCommandID_AddToMemoryDB = (LrdMediaDeviceCommandID_System+4),
        LrdMediaDeviceCommandID_AddToBin = (LrdMediaDeviceCommandID_System+5),
        LrdMediaDeviceCommandID_TransferToBin = (LrdMediaDeviceCommandID_System+6),
        LrdMediaDeviceCommandID_BulkImport = (LrdMediaDeviceCommandID_System+7),
    }

    /// <summary>
    /// None is 0 and Generic is 1; the rest count on implicitly, from Import at 2 through
    /// OpenPlayer at 5.
    /// </summary>
    public enum LrdMediaDeviceCommandProgressType {
        LrdMediaDeviceCommandProgressTypeNone = 0,
        LrdMediaDeviceCommandProgressTypeGeneric = 1,
        LrdMediaDeviceCommandProgressTypeImport,
        LrdMediaDeviceCommandProgressTypeRegister,
        LrdMediaDeviceCommandProgressTypeVerify,
        LrdMediaDeviceCommandProgressTypeOpenPlayer,
    }

    /// <summary>
    /// No explicit values, so Unknown is 0 and the default, Clip is 1 and Folder is 2.
    /// </summary>
    public enum LrdMediaDeviceCommandSource {
        LrdMediaDeviceCommandSourceUnknown,
        LrdMediaDeviceCommandSourceClip,
        LrdMediaDeviceCommandSourceFolder,
    }

    /// <summary>
    /// None is 0; Folder, FocusClip and SelectedClip take 1 to 3 implicitly.
    /// </summary>
    public enum LrdMediaDeviceCommandTargetType {
        LrdMediaDeviceCommandTargetTypeNone = 0,
        LrdMediaDeviceCommandTargetTypeFolder,
        LrdMediaDeviceCommandTargetTypeFocusClip,
        LrdMediaDeviceCommandTargetTypeSelectedClip,
    }

    /// <summary>
    /// Every value is explicit, 0 to 14, so reordering lines does not renumber them. Blank lines
    /// set 1 to 6 apart from 7 onward.
    /// </summary>
    public enum LrdMediaDeviceType {
        LrdMediaDeviceTypeUnknown        = 0,
        LrdMediaDeviceTypeFixedHDD       = 1,
        LrdMediaDeviceTypeRemovableHDD   = 2,
        LrdMediaDeviceTypeNetwork        = 3,
        LrdMediaDeviceTypeRemovable      = 4,
        LrdMediaDeviceTypeOptical        = 5,
        LrdMediaDeviceTypeWPD            = 6,

        LrdMediaDeviceTypeP2             = 7,
        LrdMediaDeviceTypeXDCAM          = 8,
        LrdMediaDeviceTypeXDCAMEX        = 9,
        LrdMediaDeviceTypeXF             =10,
        LrdMediaDeviceTypeXAVC           =11,
        LrdMediaDeviceTypeAVCHD          =12,
        /// <summary>
        /// Devices the client's plug-ins provide: a metadata plug-in and an S3 bucket.
        /// </summary>
        LrdMediaDeviceTypeMetadataPlugIn =13,
        LrdMediaDeviceTypeS3             =14,
    }

    /// <summary>
    /// Mixes single-bit options in bits 0 to 2 with a four-bit deinterlace method field in bits 8
    /// to 11, masked by DeinterlaceMethod = 0xf00. The method is a number, not a set of bits:
    /// select it with flags &amp; 0xf00 and compare for equality. For Thumbnail|BobLower = 0x301
    /// the mask gives 0x300, BobLower. A bit test for Weave (0x100) would also match, because 0x300
    /// contains that bit.
    /// </summary>
    public enum LrdMediaPixFlag {
        LrdMediaPixFlagThumbnail = 0x00000001,
        LrdMediaPixFlagHiResThumbnail = 0x00000002,
        LrdMediaPixFlagYUY2 = 0x00000004,
        LrdMediaPixFlagDeinterlaceMethod = 0x00000f00,
        /// <summary>
        /// Method numbers 1 to 7 are shifted left by 8 into the field. A field of 0, and numbers 8
        /// to 15, have no name.
        /// </summary>
        LrdMediaPixFlagDeinterlaceWeave = (0x00000001<<8), // = 0x00000100
        LrdMediaPixFlagDeinterlaceBobUpper = (0x00000002<<8), // = 0x00000200
        LrdMediaPixFlagDeinterlaceBobLower = (0x00000003<<8), // = 0x00000300
        LrdMediaPixFlagDeinterlaceBob2Upper = (0x00000004<<8), // = 0x00000400
        LrdMediaPixFlagDeinterlaceBob2Lower = (0x00000005<<8), // = 0x00000500
        LrdMediaPixFlagDeinterlaceMCUpper = (0x00000006<<8), // = 0x00000600
        LrdMediaPixFlagDeinterlaceMCLower = (0x00000007<<8), // = 0x00000700
    }

    /// <summary>
    /// Bit flags; None is 0 and the others may be or-ed, e.g. Pause|Force = 6.
    /// </summary>
    public enum LrdMediaPlayerOpenFlag {
        LrdMediaPlayerOpenFlagNone = 0,
        LrdMediaPlayerOpenFlagStop = 0x00000001,
        LrdMediaPlayerOpenFlagPause = 0x00000002,
        LrdMediaPlayerOpenFlagForce = 0x00000004,
    }

    /// <summary>
    /// Has no zero member, so a default or cleared value has no name. The flags combine by |, e.g.
    /// Audio|Precise = 3.
    /// </summary>
    public enum LrdMediaPlayerSeekFlag {
        LrdMediaPlayerSeekFlagAudio = 0x00000001,
        LrdMediaPlayerSeekFlagPrecise = 0x00000002,
        LrdMediaPlayerSeekFlagHoldTrimMode = 0x00000004
    }

    /// <summary>
    /// Implicit 0 to 3, so Play is what a zero-initialised field holds.
    /// </summary>
    public enum LrdMediaPlayerState {
        LrdMediaPlayerStatePlay = 0,
        LrdMediaPlayerStatePause,
        LrdMediaPlayerStateStop,
        LrdMediaPlayerStateShuttle,
    }

    /// <summary>
    /// Implicit 0 to 5 from Full. 8bit sits at 1, between Full and Half, so the numbers do not
    /// follow the divisors the names carry.
    /// </summary>
    public enum LrdMediaPlayerVideoQuality {
        LrdMediaPlayerVideoQualityFull = 0,
        LrdMediaPlayerVideoQuality8bit,
        LrdMediaPlayerVideoQualityHalf,
        LrdMediaPlayerVideoQualityQuarter,
        LrdMediaPlayerVideoQualityEight,
        LrdMediaPlayerVideoQualitySixteenth,
    }

    /// <summary>
    /// None is 0 and the default; the four named spaces take 1 to 4.
    /// </summary>
    public enum LrdOutputColorSpace {
        LrdOutputColorSpace_None = 0,
        LrdOutputColorSpace_BT709 = 1,
        LrdOutputColorSpace_BT2020 = 2,
        LrdOutputColorSpace_BT2100_PQ = 3,
        LrdOutputColorSpace_BT2100_HLG = 4,
    }

    /// <summary>
    /// Empty is 0, so a zero-initialised segment type reads as empty rather than BGM.
    /// </summary>
    public enum LrdStoryboardBGMSegmentType {
        LrdStoryboardBGMSegmentType_Empty = 0,
        LrdStoryboardBGMSegmentType_BGM = 1,
    }

    /// <summary>
    /// Starts at 1 and uses powers of two, so 0 has no name and values can be or-ed, e.g.
    /// Auto|Manual = 6.
    /// </summary>
    public enum LrdWhiteBalanceOption {
        LrdWhiteBalanceOption_Unknown = 1,
        LrdWhiteBalanceOption_Auto = 2,
        LrdWhiteBalanceOption_Manual = 4,
    }

    /// <summary>
    /// Like the five declarations after it, this type declares no members. Its default, 0, has no
    /// name, and Enum.IsDefined is false for every value cast into it.
    /// </summary>
    public enum AssetCompareFlag {
    }

    public enum CtsBackgroundJobManagerCallbackType {
    }

    public enum CtsBackgroundJobManagerState {
    }

    public enum CtsBackgroundJobState {
    }

    public enum CtsBackgroundJobType {
    }

    public enum CtsField {
    }

    public enum CtsMatteType {
    }

    /// <summary>
    /// Little-endian FOURCC codes of the pix buffers: 'BGR3', 'BGRX' and 'BGRA'.
    /// </summary>
    public enum CtsFOURCC {
        CTS_VIDEOCODEC_RGB = 0x33524742,
        CTS_VIDEOCODEC_RGBA32 = 0x58524742,
        CTS_VIDEOCODEC_RGBA32_PR = 0x41524742,
    }
}
