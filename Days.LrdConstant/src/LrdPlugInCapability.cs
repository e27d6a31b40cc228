/*
 * Capability bits that a plug-in can combine, such as UploadVideo | UploadStill = 0x3. 0x80 has no
 * member, so NoCheckVideo uses 0x100.
 */
namespace Days.LrdConstant
{
    using System;
    [FlagsAttribute]
    public enum LrdPlugInCapability
    {
	    UploadVideo = 0x00000001,
	    UploadStill = 0x00000002,
	    UploadAudio = 0x00000004,
	    MultiFilesUpload = 0x00000008,
	    SingleFileUpload = 0x00000010,
	    FolderStructureUpload = 0x00000020,
        ConcurrentMultiJob = 0x00000040,
        NoCheckVideo = 0x00000100,
    }
}
