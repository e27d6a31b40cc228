/*
 * Declares a downloader contract with an entry call, file retrieval methods and a
 * destination-folder query.
 */
namespace Days.LrdPlugIn
{

    public interface ILrdPlugInDownloader
    {
        bool Entry();
        bool retrieveAllFiles();
        bool GetMultimediaFile(string download_folder);
        string GetDestinationFolder();
    }
}
