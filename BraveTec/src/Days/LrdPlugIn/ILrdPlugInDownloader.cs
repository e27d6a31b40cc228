namespace Days.LrdPlugIn
{
    /// <summary>
    /// Download plug-in contract: Entry is called first, then the file list is fetched before files
    /// are downloaded.
    /// </summary>
    public interface ILrdPlugInDownloader
    {
        /// <summary>
        /// プラグインを起動して初期化作業をする
        /// </summary>
        /// <returns>プラグイン起動成功=true</returns>
        bool Entry();

        /// <summary>
        /// サーバからファイルリストを取得する
        /// </summary>
        /// <returns>ファイルリスト取得成功=true</returns>
        bool retrieveAllFiles();

        /// <summary>
        /// プラグインが必要とするファイルをDLする
        /// </summary>
        /// <param name="download_folder">必要とするファイルのDL先フォルダ(folder\\は必要ない)</param>
        /// <returns>ファイルのDL成功=true</returns>
        bool GetMultimediaFile(string download_folder);

        /// <summary>
        /// プラグインが必要とするファイルのDL先フォルダのパスを返す
        /// </summary>
        /// <returns>DL先フォルダのパス</returns>
        string GetDestinationFolder();
    }
}
