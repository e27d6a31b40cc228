/*
 * Shared enums and holder interfaces of the models. Each holder pairs a nullable child list with a
 * modified timestamp; IMetadataHolder exposes an original and an optional alternative Metadata
 * kept out of JSON and the Swagger schema. IProjectElement gathers identity, revision, dates and
 * metadata with deep equality.
 */
#nullable enable

using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations;
using System.IO;
using System.Runtime.CompilerServices;
using System.Text.Json.Serialization;
using Swashbuckle.AspNetCore.Annotations;

namespace CYLAREX.EDIUS.Hub.Models
{
    public enum ColorName
    {
        /// <summary>
        /// Default is zero, so a color never set reads as Default.
        /// </summary>
        Default,
        LightOrange,
        LightYellow,
        LightGreen,
        LightBlue,
        LightPurple,
        Gray,
        Orange,
        Yellow,
        Red,
        Green,
        Blue,
        Purple,
        Pink,
        Black,
    }

    public enum AssociationType
    {
        Original, Proxy, Waveform, Transfer, PartialWaveform, PartialTransfer
    }
    public enum AssociationState
    {
        Unknown, Ready, UnderConstruction, Offline
    }
    public enum ClipType
    {
        Media, TLSequence
    }
    public enum AttachmentType
    {
        Unknown, Thumbnail
    }
    public enum MarkerType
    {
        Marker, RedFlag
    }
    public enum MarkerSubtype
    {
        Annotation, Warning, Prohibited, Semiprohibited
    }
    public enum MediaType
    {
        Video, Audio, Image, Other
    }
    public enum AssetType
    {
        /// <summary>
        /// Unknown is zero, so an unset AssetType reads as Unknown rather than Media.
        /// </summary>
        Unknown, Media, Project, ProjectTemplate, TLSequence,
        Bin, ProjectBin, SmartBin, ProjectSmartBin,
        Generator
    }
    public enum AssetCategory
    {
        Video, Audio, Still, Sequence, TLSequence,
        VideoSub, AudioSub, Caption,
        Title, Color,
    }

    public interface IAssociationHolder
    {
        List<Association>? associations { get; set; }
        DateTime? modified { get; set; }
    }

    public interface IClipHolder
    {
        List<Clip>? clips { get; set; }
        DateTime? modified { get; set; }
    }

    /// <summary>
    /// Unlike the other holders, this one also carries an id through IIDHolder.
    /// </summary>
    public interface IAttachmentHolder : IIDHolder
    {
        List<Attachment>? attachments { get; set; }
        DateTime? modified { get; set; }
    }

    public interface IRelationHolder
    {
        List<Relation>? relations { get; set; }
        DateTime? modified { get; set; }
    }

    public interface IMetadataHolder
    {
        DateTime? modified { get; set; }
        [SwaggerIgnore]
        [JsonIgnore]
        Metadata Original { get; }
        [SwaggerIgnore]
        [JsonIgnore]
        Metadata? Alternative { get; set; }
    }

    public interface IProject
    {
        bool IsProject { get; }
        string? projectId { get; }
    }

    public interface IProjectElement : IIDRevHolder, IIDHolder, IDateHolder, IModifiedHolder, IMetadataHolder, IDeepEquatable<IProjectElement>
    {
        /// <summary>
        /// Hides the modified inherited from IMetadataHolder, giving users of IProjectElement a
        /// single member to bind to.
        /// </summary>
        new DateTime? modified { get; set; }
    }

    public interface IBlobHolder : IDeepEquatable<IBlobHolder>
    {
        Stream GetBlob();
    }

    public enum LogCategory
    {
        Invalid, Success, Warning, Error
    }
    public enum NameRule
    {
        SourceFileName,
        DateTime,
        SourceFileNameAndDateTime,
    }
    public enum PostConversionRule
    {
        /// <summary>
        /// None is last, not zero, so an unset PostConversionRule reads as MoveSourceFile.
        /// </summary>
        MoveSourceFile, DeleteSourceFile, None
    }
    public enum ActionIfDestinationExists
    {
        /// <summary>
        /// Error is zero, so an unset value reads as Error, not Overwrite.
        /// </summary>
        Error, Overwrite
    }
    public enum ClosedCaptionMode
    {
        None, BurnIn, Embed, Sidecar
    }
    public enum DetectionRule
    {
        AddedFile,
        RenamedFile,
        ModifiedFile,
    }
    public enum ActionOnFailure
    {
        None,
        Delete,
    }
    public enum ExistingFileRule
    {
        /// <summary>
        /// ConvertUntreatedFile is zero and so the default; DoNothing must be set explicitly.
        /// </summary>
        ConvertUntreatedFile,
        ConvertUntreatedAndFailedFile,
        DoNothing,
    }
    public enum ClosedCaptionBurnInType
    {
        CEA608,CEA708
    }
    public enum ConfigurationType
    {
        User, System
    }
}
