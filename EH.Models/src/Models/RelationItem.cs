/*
 * Defines enums for the kinds of relation and for video or audio source tracks.
 */
namespace CYLAREX.EDIUS.Hub.Models;
public enum RelationType
{
    Media,
    TLSequence,
    Caption,
    ParentBin,
    ProjectBin,
    ProjectSmartBin,
    SourceMedia,
    Generator
}
public enum SourceTrackType
{
    Video,
    Audio
}
