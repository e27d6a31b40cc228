namespace Days.LrdPlugIn
{
    public interface ILrdPlugInDownloader
    {

        /// <summary>
        /// Login for the Server
        /// </summary>
        /// <returns></returns>
        bool Entry();

		/// <summary>
		/// Expected to run after Entry has logged in.
		/// </summary>
		bool retrieveAllFiles();

        /// <summary>
        /// Downloads into the given folder; GetDestinationFolder reports where files went.
        /// </summary>
        bool GetMultimediaFile(string download_folder);

        string GetDestinationFolder();

    }


}
