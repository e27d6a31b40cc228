/*
 * Declares a separate contract for passing an array of metadata objects.
 */
namespace Days.LrdPlugIn
{
    public interface ILrdPlugInUploaderMetadata
    {
        bool SetMetadataList(object[] metadata);
    }
}
