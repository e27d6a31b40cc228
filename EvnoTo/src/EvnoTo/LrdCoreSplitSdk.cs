/*
 * Declares plain integer enumerations: value kinds for metadata entries, metadata ids grouped into
 * numeric bands, pedestal levels and storyboard command kinds. The types hold no logic. Their
 * meaning lies in the numbers, so changing a value, or inserting a member that has no explicit
 * value, changes the integer a name stands for wherever it is used. Metadata types combine a base
 * kind with an array flag bit. Metadata ids are laid out so that a range check on the number tells
 * which band an id falls in.
 */
namespace EvnoTo;

/// <summary>
/// Kind of a metadata value. The low twelve bits carry the base kind and bit 0x1000 marks an array
/// of that kind, so each Array member equals Array OR its base member.
/// </summary>
public enum CtsMetaDataType
{
    CtsMetaDataType_Binary = 1,
    CtsMetaDataType_String = 2,
    CtsMetaDataType_Int8 = 3,
    CtsMetaDataType_Int16 = 4,
    CtsMetaDataType_Int32 = 5,
    CtsMetaDataType_Int64 = 6,
    CtsMetaDataType_UInt8 = 7,
    CtsMetaDataType_UInt16 = 8,
    CtsMetaDataType_UInt32 = 9,
    CtsMetaDataType_UInt64 = 10,
    CtsMetaDataType_Double = 11,
    /// <summary>
    /// Base kinds jump from 11 to 16 here, and the array members keep the same gap because they are
    /// built from these numbers.
    /// </summary>
    CtsMetaDataType_TimeCode = 16,
    CtsMetaDataType_Frame = 17,
    CtsMetaDataType_Sample = 18,
    CtsMetaDataType_Field = 19,
    CtsMetaDataType_Fraction = 20,
    CtsMetaDataType_UFraction = 21,
    CtsMetaDataType_DateTime = 22,
    CtsMetaDataType_SIZE = 23,
    CtsMetaDataType_Section = 24,
    CtsMetaDataType_FILETIME = 25,
    /// <summary>
    /// Exif value kinds the client's metadata list tells apart (all but SignedFraction are skipped
    /// there).
    /// </summary>
    CtsMetaDataType_SignedFraction = 26,
    CtsMetaDataType_IsoDuration = 27,
    CtsMetaDataType_ColorSpace = 28,
    CtsMetaDataType_NumericMeteringMode = 29,
    CtsMetaDataType_FlashMode = 30,
    CtsMetaDataType_SaiVul = 31,
    /// <summary>
    /// Any sits outside the array scheme: no member combines it with the array flag.
    /// </summary>
    CtsMetaDataType_Any = 103,
    /// <summary>
    /// These two are masks rather than kinds. ANDing a type with BaseTypeMask drops the array flag,
    /// e.g. ArrayInt32 0x1005 AND 0xFFF gives 5, Int32. ANDing with AttributeMask keeps only the
    /// flag bits, giving 0x1000 for an array and 0 for a scalar.
    /// </summary>
    CtsMetaDataType_BaseTypeMask = 0xFFF,
    CtsMetaDataType_AttributeMask = 0xF000,
    /// <summary>
    /// Array on its own is the bare flag with base kind 0, so it names no element kind.
    /// </summary>
    CtsMetaDataType_Array = 0x1000,
    /// <summary>
    /// Each array kind adds 0x1000 to its base kind, so ArrayFILETIME is 0x1000 + 25 = 0x1019.
    /// </summary>
    CtsMetaDataType_ArrayString = 0x1002,
    CtsMetaDataType_ArrayInt8 = 0x1003,
    CtsMetaDataType_ArrayInt16 = 0x1004,
    CtsMetaDataType_ArrayInt32 = 0x1005,
    CtsMetaDataType_ArrayInt64 = 0x1006,
    CtsMetaDataType_ArrayUInt8 = 0x1007,
    CtsMetaDataType_ArrayUInt16 = 0x1008,
    CtsMetaDataType_ArrayUInt32 = 0x1009,
    CtsMetaDataType_ArrayUInt64 = 0x100A,
    CtsMetaDataType_ArrayDouble = 0x100B,
    CtsMetaDataType_ArrayTimeCode = 0x1010,
    CtsMetaDataType_ArrayFrame = 0x1011,
    CtsMetaDataType_ArraySample = 0x1012,
    CtsMetaDataType_ArrayField = 0x1013,
    CtsMetaDataType_ArrayFraction = 0x1014,
    CtsMetaDataType_ArrayUFraction = 0x1015,
    CtsMetaDataType_ArrayDateTime = 0x1016,
    CtsMetaDataType_ArraySIZE = 0x1017,
    CtsMetaDataType_ArraySection = 0x1018,
    CtsMetaDataType_ArrayFILETIME = 0x1019,
}

/// <summary>
/// Metadata ids, grouped into numeric bands: visible ids below 0x100000, a hidden band from
/// Hidden_Min to Hidden_Max, an Exif band, a private band, and a user band from 0x4000000 up.
/// Several members are band bounds or aliases rather than ids of their own.
/// </summary>
public enum CtsMetaDataId
{
    /// <summary>
    /// Zero is kept as the invalid id, and no other member uses it.
    /// </summary>
    CtsMetaDataId_Invalid = 0,
    CtsMetaDataId_Duration = 100,
    CtsMetaDataId_FrameSize = 101,
    CtsMetaDataId_FrameRate = 102,
    CtsMetaDataId_FrameAspect = 103,
    CtsMetaDataId_PixelAspect = 104,
    CtsMetaDataId_FieldOrder = 105,
    CtsMetaDataId_VideoCodec = 106,
    CtsMetaDataId_AudioChannels = 107,
    CtsMetaDataId_AudioSamplesPerSec = 108,
    CtsMetaDataId_AudioBitsPerSample = 109,
    CtsMetaDataId_AudioCodec = 110,
    CtsMetaDataId_ReelName = 300,
    CtsMetaDataId_Comment = 301,
    CtsMetaDataId_RecDate = 302,
    CtsMetaDataId_ContainerFormat = 303,
    CtsMetaDataId_StartTimeCode = 304,
    CtsMetaDataId_EndTimeCode = 305,
    CtsMetaDataId_StartBinaryGroup = 306,
    CtsMetaDataId_YUVDepth = 307,
    CtsMetaDataId_Creator = 308,
    CtsMetaDataId_CreationDate = 309,
    CtsMetaDataId_LastUpdatePerson = 310,
    CtsMetaDataId_LastUpdateDate = 311,
    CtsMetaDataId_Shooter = 312,
    CtsMetaDataId_ShootStartDate = 313,
    CtsMetaDataId_ShootEndDate = 314,
    CtsMetaDataId_PlaceName = 315,
    CtsMetaDataId_ProgramName = 316,
    CtsMetaDataId_SceneNo = 317,
    CtsMetaDataId_TakeNo = 318,
    CtsMetaDataId_Reporter = 319,
    CtsMetaDataId_NewsPurpose = 320,
    CtsMetaDataId_NewsObject = 321,
    CtsMetaDataId_Memo = 322,
    CtsMetaDataId_DeviceMakerName = 323,
    CtsMetaDataId_DeviceModelName = 324,
    CtsMetaDataId_DeviceSerialNo = 325,
    CtsMetaDataId_LensModelName = 326,
    CtsMetaDataId_UMID = 327,
    /// <summary>
    /// A second group of visible ids begins at 4096 (0x1000) and stays well below the hidden band.
    /// </summary>
    CtsMetaDataId_VideoBitrate = 4096,
    CtsMetaDataId_VideoBitrateMode = 4097,
    CtsMetaDataId_VideoBitrateAverage = 4098,
    CtsMetaDataId_VideoBitrateMax = 4099,
    CtsMetaDataId_VideoBitrateMin = 4100,
    CtsMetaDataId_AudioBitrate = 4101,
    CtsMetaDataId_AudioBitrateMode = 4102,
    CtsMetaDataId_AudioBitrateAverage = 4103,
    CtsMetaDataId_AudioBitrateMax = 4104,
    CtsMetaDataId_AudioBitrateMin = 4105,
    CtsMetaDataId_VideoProfile = 4106,
    CtsMetaDataId_AudioProfile = 4107,
    CtsMetaDataId_FileSize = 4108,
    CtsMetaDataId_DeviceFirmwareVersion = 4109,
    CtsMetaDataId_VFRRatio = 4110,
    CtsMetaDataId_CameraNo = 4111,
    CtsMetaDataId_UserClipName = 4112,
    CtsMetaDataId_ShotMark = 4113,
    CtsMetaDataId_Altitude = 4114,
    CtsMetaDataId_Latitude = 4115,
    CtsMetaDataId_Longitude = 4116,
    CtsMetaDataId_LocationSource = 4117,
    CtsMetaDataId_VideoCodecFamily = 4118,
    CtsMetaDataId_AudioCodecFamily = 4119,
    CtsMetaDataId_VideoChromaFormat = 4120,
    /// <summary>
    /// Hidden_Min is the lower bound of the hidden band and equals no named id; the hidden ids
    /// start one above it.
    /// </summary>
    CtsMetaDataId_Hidden_Min = 0x100000,
    CtsMetaDataId_ClipName = 0x100001,
    CtsMetaDataId_CapturePreMargin = 0x100002,
    CtsMetaDataId_CapturePostMargin = 0x100003,
    CtsMetaDataId_DefaultDuration = 0x100004,
    CtsMetaDataId_DefaultPosterFrame = 0x100005,
    CtsMetaDataId_CanOverrideColorSpace = 0x100006,
    CtsMetaDataId_CanOverrideColorRange = 0x100007,
    CtsMetaDataId_CanOverrideMatteType = 0x100008,
    CtsMetaDataId_NativeColorSpace = 0x100009,
    CtsMetaDataId_FileID = 0x10000a,
    CtsMetaDataId_DiscID = 0x10000B,
    CtsMetaDataId_RelatedFileName = 0x10000C,
    CtsMetaDataId_WaitJobString = 0x10000D,
    CtsMetaDataId_WaveformCacheFileName = 0x10000E,
    CtsMetaDataId_ProxyFileName = 0x10000F,
    CtsMetaDataId_MultiImporterForSingleFile = 0x100010,
    CtsMetaDataId_MultistreamType = 0x100011,
    /// <summary>
    /// Same value as the line above, so both names are accepted, and turning the value back into
    /// text with ToString may give either name.
    /// </summary>
    CtsMedaDataId_MultistreamType = 0x100011,
    CtsMetaDataId_Reserved_20230410 = 0x100012,
    CtsMetaDataId_HiResVideoCompressionFCC = 0x100013,
    /// <summary>
    /// Alias of the line above with the same value; as there, converting the number to a name may
    /// yield either spelling.
    /// </summary>
    CtsMedaDataId_HiResVideoCompressionFCC = 0x100013,
    CtsMetaDataId_PulldownType = 0x100014,
    CtsMetaDataId_PulldownSequenceNo = 0x100015,
    CtsMetaDataId_PulldownFrameRate = 0x100016,
    CtsMetaDataId_PulldownFieldOrder = 0x100017,
    CtsMetaDataId_PulldownDuration = 0x100018,
    CtsMetaDataId_PulldownCapturePreMargin = 0x100019,
    CtsMetaDataId_PulldownCapturePostMargin = 0x10001a,
    CtsMetaDataId_PulldownDefaultPosterFrame = 0x10001b,
    CtsMetaDataId_CreateWaveformCacheInProjectFolder = 0x10001c,
    CtsMetaDataId_CreateProxyInProjectFolder = 0x10001d,
    CtsMetaDataId_Provisional_HiResFileName = 0x10001e,
    CtsMetaDataId_AudioCodecType = 0x10001f,
    CtsMetaDataId_VideoTransformMatrix = 0x100020,
    CtsMetaDataId_GPSLocation = 0x100021,
    CtsMetaDataId_AudioBitstreamTypeAssign = 0x100022,
    CtsMetaDataId_TolerantMediaCheck = 0x100023,
    CtsMetaDataId_ColorGamutType = 0x100024,
    CtsMetaDataId_GammaType = 0x100025,
    CtsMetaDataId_Prohibited_Area = 0x100026,
    CtsMetaDataId_Prohibited_Area_Comment = 0x100027,
    CtsMetaDataId_Warning_Area = 0x100028,
    CtsMetaDataId_Warning_Area_Comment = 0x100029,
    CtsMetaDataId_Reserved_20161222 = 0x10002a,
    CtsMetaDataId_CanChangeClipColor = 0x10002b,
    CtsMetaDataId_ClipColor = 0x10002c,
    CtsMetaDataId_Semiprohibited_Area = 0x10002d,
    CtsMetaDataId_Semiprohibited_Area_Comment = 0x10002e,
    CtsMetaDataId_Annotation_Area = 0x10002f,
    CtsMetaDataId_Annotation_Area_Comment = 0x100030,
    CtsMetaDataId_CaptionsFileName = 0x100031,
    CtsMetaDataId_AlphaMode = 0x100032,
    CtsMetaDataId_Rating = 0x100033,
    CtsMetaDataId_Tags = 0x100034,
    /// <summary>
    /// The private hidden sub-band, 0x1E0000 to 0x1EFFFF, lies inside the hidden band.
    /// </summary>
    CtsMetaDataId_PrivateHidden_Min = 0x1E0000,
    CtsMetaDataId_PrivateHidden_Max = 0x1EFFFF,
    /// <summary>
    /// Exif native ids take the top of the hidden band, 0x1F0000 to 0x1FFFFF, which is why
    /// Hidden_Max below equals Exif_Native_Max.
    /// </summary>
    CtsMetaDataId_Exif_Native_Min = 0x1f0000,
    CtsMetaDataId_Exif_Native_Max = 0x1fffff,
    CtsMetaDataId_Hidden_Max = 0x1fffff,
    /// <summary>
    /// The display bounds and the plain Exif bounds are the same pair of numbers, 0x3000000 to
    /// 0x302FFFF, so a check against either pair gives the same result.
    /// </summary>
    CtsMetaDataId_Exif_Display_Min = 0x3000000,
    CtsMetaDataId_Exif_Display_Max = 0x302FFFF,
    CtsMetaDataId_Exif_Min = 0x3000000,
    CtsMetaDataId_Exif_Max = 0x302FFFF,
    /// <summary>
    /// The private band starts right after Exif_Max: 0x302FFFF + 1 = 0x3030000, running to
    /// 0x30FFFFF, so the two bands neither overlap nor leave a gap.
    /// </summary>
    CtsMetaDataId_Private_Min = 0x302FFFF + 0x1,
    CtsMetaDataId_Private_Max = 0x30FFFFF,
    /// <summary>
    /// User ids start here, and the members below are offsets from it, e.g. GpsLocationDeg is
    /// 0x4000000 + 2 = 0x4000002.
    /// </summary>
    CtsMetaDataId_User = 0x4000000,
    /// <summary>
    /// Ids in the user band that the client's metadata list reads or leaves out by id.
    /// </summary>
    CtsMetaDataId_CaptureFrameRate = CtsMetaDataId_User + 1,
    CtsMetaDataId_GpsLocationDeg = CtsMetaDataId_User + 2,
    CtsMetaDataId_GpsLocationAge = CtsMetaDataId_User + 3,
    CtsMetaDataId_GpsSpeed = CtsMetaDataId_User + 4,
    CtsMetaDataId_HasAudio = CtsMetaDataId_User + 5,
    CtsMetaDataId_ISO8601UTCTime = CtsMetaDataId_User + 6
}

/// <summary>
/// Pedestal level, with -1 meaning no level was given. Values are the IRE level times ten, so 7.5
/// IRE is stored as 75.
/// </summary>
public enum CtsPedestal
{
    CtsPedestalUnspecified = -1,
    CtsPedestal0IRE = 0,
    CtsPedestal7_5IRE = 75,
}

/// <summary>
/// Storyboard edit command kinds. Only the first two have explicit values; every later member is
/// one more than the one before, so RollingTrim is 2 and Nop is 35. Adding a member in the middle
/// shifts the number of every member after it.
/// </summary>
public enum LrdStoryboardCommandType
{
    LrdStoryboardCommandType_SetIn = 0,
    LrdStoryboardCommandType_SetOut = 1,
    LrdStoryboardCommandType_RollingTrim,
    LrdStoryboardCommandType_MoveClip,
    LrdStoryboardCommandType_DeleteClip,
    LrdStoryboardCommandType_RestoreClip,
    LrdStoryboardCommandType_DuplicateClip,
    LrdStoryboardCommandType_AddClip,
    LrdStoryboardCommandType_InsertClips,
    LrdStoryboardCommandType_InsertAssets,
    LrdStoryboardCommandType_SetClipVolume,
    LrdStoryboardCommandType_SetMasterVolume,
    LrdStoryboardCommandType_SetMasterVolumeMute,
    LrdStoryboardCommandType_SetVideoTrackVolume,
    LrdStoryboardCommandType_SetVideoTrackVolumeMute,
    LrdStoryboardCommandType_SetSequenceSettings,
    LrdStoryboardCommandType_SetTCMode,
    LrdStoryboardCommandType_SetClipsIn,
    LrdStoryboardCommandType_SetClipsOut,
    LrdStoryboardCommandType_MoveBGMClip,
    LrdStoryboardCommandType_DeleteBGMClip,
    LrdStoryboardCommandType_RestoreBGMClip,
    LrdStoryboardCommandType_InsertBGMClips,
    LrdStoryboardCommandType_SetBGMVolume,
    LrdStoryboardCommandType_SetBGMVolumeMute,
    LrdStoryboardCommandType_SetBGMOffsetSec,
    LrdStoryboardCommandType_SetFadeInSec,
    LrdStoryboardCommandType_SetFadeOutSec,
    LrdStoryboardCommandType_SetBGMRepeat,
    LrdStoryboardCommandType_SetBGMIntervalSec,
    LrdStoryboardCommandType_DeleteMultiTypeClip,
    LrdStoryboardCommandType_RestoreMultiTypeClip,
    LrdStoryboardCommandType_SplitClip,
    LrdStoryboardCommandType_JoinClip,
    LrdStoryboardCommandType_SetSubClipInOut,
    LrdStoryboardCommandType_Nop,

    /// <summary>
    /// MAX is an alias of the last member, not a count. It is an inclusive upper bound of 35, so a
    /// table indexed by command needs MAX + 1 = 36 entries. A member added after Nop needs MAX
    /// moved to it.
    /// </summary>
    LrdStoryboardCommandType_MAX = LrdStoryboardCommandType_Nop,
}
