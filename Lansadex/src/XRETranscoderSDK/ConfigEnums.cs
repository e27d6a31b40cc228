// Enums of the Config models that the schema generator wrote beside them and that are not in the
// tree: written with the values of the server's own models (EH.Models: PostConversionRule,
// SameNameRule, NameRule, ExistingFileRule, Queue Priority, ClosedCaptionMode, ClosedCaptionBurnInType),
// sent as strings (StringEnumConverter on each property).
namespace XRETranscoderSDK
{
    using System = global::System;

    /// <summary>
    /// The EnumMember text is the string that the string converter reads and writes, so it must
    /// match the server's name exactly; the C# member name and number can change without touching
    /// the wire.
    /// </summary>
    public enum WatchSettingPostConversionRule
    {
        [System.Runtime.Serialization.EnumMember(Value = @"MoveSourceFile")]
        MoveSourceFile = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"DeleteSourceFile")]
        DeleteSourceFile = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"None")]
        None = 2,
    }

    /// <summary>
    /// There are just two values, and the string converter fails to read any other string the
    /// server might send.
    /// </summary>
    public enum WatchSettingSameNameRule
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Overwrite")]
        Overwrite = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"AddIncrementedNumber")]
        AddIncrementedNumber = 1,
    }

    /// <summary>
    /// The numbers follow declaration order, 0 to 2, and are not what is sent.
    /// </summary>
    public enum WatchSettingNameRule
    {
        [System.Runtime.Serialization.EnumMember(Value = @"SourceFileName")]
        SourceFileName = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"DateTime")]
        DateTime = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"SourceFileNameAndDateTime")]
        SourceFileNameAndDateTime = 2,
    }

    /// <summary>
    /// As with the other rules here, the member's EnumMember text, not its number, identifies the
    /// value on the wire.
    /// </summary>
    public enum WatchSettingExistingFileRule
    {
        [System.Runtime.Serialization.EnumMember(Value = @"ConvertUntreatedFile")]
        ConvertUntreatedFile = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"ConvertUntreatedAndFailedFile")]
        ConvertUntreatedAndFailedFile = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"DoNothing")]
        DoNothing = 2,
    }

    /// <summary>
    /// Low, Normal and High are 0, 1 and 2, so a numeric compare ranks them in order, while the
    /// JSON carries only the names.
    /// </summary>
    public enum JobPriority
    {
        [System.Runtime.Serialization.EnumMember(Value = @"Low")]
        Low = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"Normal")]
        Normal = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"High")]
        High = 2,
    }

    /// <summary>
    /// Sidecar is 3 in code but travels as the text "Sidecar"; adding a member here needs the same
    /// name on the server.
    /// </summary>
    public enum ExportInfoClosedCaptionMode
    {
        [System.Runtime.Serialization.EnumMember(Value = @"None")]
        None = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"BurnIn")]
        BurnIn = 1,

        [System.Runtime.Serialization.EnumMember(Value = @"Embed")]
        Embed = 2,

        [System.Runtime.Serialization.EnumMember(Value = @"Sidecar")]
        Sidecar = 3,
    }

    /// <summary>
    /// The EnumMember text keeps the exact casing CEA608 and CEA708, which the string converter
    /// matches when it reads.
    /// </summary>
    public enum ExportInfoClosedCaptionBurnInType
    {
        [System.Runtime.Serialization.EnumMember(Value = @"CEA608")]
        CEA608 = 0,

        [System.Runtime.Serialization.EnumMember(Value = @"CEA708")]
        CEA708 = 1,
    }

}
