using System.ComponentModel.DataAnnotations;

namespace EdiusHubCli.AssetStore {
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum DocOperationType {
        [System.Runtime.Serialization.EnumMember(Value = @"Get")]
        Get = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Create")]
        Create = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Update")]
        Update = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Patch")]
        Patch = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"Delete")]
        Delete = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"Find")]
        Find = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"FindOrCreate")]
        FindOrCreate = 6,
    }
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum AssetCategory {
        [System.Runtime.Serialization.EnumMember(Value = @"Video")]
        Video = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Audio")]
        Audio = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Still")]
        Still = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Sequence")]
        Sequence = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"TLSequence")]
        TLSequence = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"VideoSub")]
        VideoSub = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"AudioSub")]
        AudioSub = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"Caption")]
        Caption = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"Title")]
        Title = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"Color")]
        Color = 9,
    }
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum AssetType {
        [System.Runtime.Serialization.EnumMember(Value = @"Unknown")]
        Unknown = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Media")]
        Media = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Project")]
        Project = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"ProjectTemplate")]
        ProjectTemplate = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"TLSequence")]
        TLSequence = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"Bin")]
        Bin = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"ProjectBin")]
        ProjectBin = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"SmartBin")]
        SmartBin = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"ProjectSmartBin")]
        ProjectSmartBin = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"Generator")]
        Generator = 9,
    }
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum ColorName {
        [System.Runtime.Serialization.EnumMember(Value = @"Default")]
        Default = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"LightOrange")]
        LightOrange = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"LightYellow")]
        LightYellow = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"LightGreen")]
        LightGreen = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"LightBlue")]
        LightBlue = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"LightPurple")]
        LightPurple = 5,
        [System.Runtime.Serialization.EnumMember(Value = @"Gray")]
        Gray = 6,
        [System.Runtime.Serialization.EnumMember(Value = @"Orange")]
        Orange = 7,
        [System.Runtime.Serialization.EnumMember(Value = @"Yellow")]
        Yellow = 8,
        [System.Runtime.Serialization.EnumMember(Value = @"Red")]
        Red = 9,
        [System.Runtime.Serialization.EnumMember(Value = @"Green")]
        Green = 10,
        [System.Runtime.Serialization.EnumMember(Value = @"Blue")]
        Blue = 11,
        [System.Runtime.Serialization.EnumMember(Value = @"Purple")]
        Purple = 12,
        [System.Runtime.Serialization.EnumMember(Value = @"Pink")]
        Pink = 13,
        [System.Runtime.Serialization.EnumMember(Value = @"Black")]
        Black = 14,
    }
    [System.CodeDom.Compiler.GeneratedCode("NJsonSchema", "13.20.0.0 (NJsonSchema v10.9.0.0 (Newtonsoft.Json v11.0.0.0))")]
    public enum AssociationType {
        [System.Runtime.Serialization.EnumMember(Value = @"Original")]
        Original = 0,
        [System.Runtime.Serialization.EnumMember(Value = @"Proxy")]
        Proxy = 1,
        [System.Runtime.Serialization.EnumMember(Value = @"Waveform")]
        Waveform = 2,
        [System.Runtime.Serialization.EnumMember(Value = @"Transfer")]
        Transfer = 3,
        [System.Runtime.Serialization.EnumMember(Value = @"PartialWaveform")]
        PartialWaveform = 4,
        [System.Runtime.Serialization.EnumMember(Value = @"PartialTransfer")]
        PartialTransfer = 5,
    }
}
