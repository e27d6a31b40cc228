namespace MelviVik
{
    /// <summary>
    /// Capability flags of the uploader, on the bits of Days.LrdConstant.LrdPlugInCapability:
    /// a video (UploadVideo) sent as one file (SingleFileUpload), as the Vimeo uploader reports.
    /// </summary>
    internal enum LrdPluginAdditionalInfo : long
    {
        UPLOADER_SUPPORTS_XML = 0x01,
        UPLOADER_SETUP_WITHOUT_SUPERIMPOSING = 0x10,
    }
}
