namespace Days.LrdImageItem
{
    /// <summary>
    /// Kind of an item of the views (ImageFile.mediaType), written from the client's callers:
    /// Null for an empty placeholder item, Header for a date header of the timeline, BGM for a
    /// storyboard's music clip, TEXT for a text item.
    /// </summary>
    public enum MediaType
    {
        UNKNOWN,
        Null,
        VIDEO,
        STILL_IMAGE,
        AUDIO,
        TEXT,
        BGM,
        Header,
    }
}
