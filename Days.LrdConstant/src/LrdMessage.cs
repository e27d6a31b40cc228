/*
 * Message codes for database updates, import progress, fast-start calls, copy commands and
 * desktop-app shutdown. The values are implicit, running from Null = 0 to StartBrowser = 21.
 */
namespace Days.LrdConstant
{
    public enum LrdMessage
    {
        Null,              //  not assigned
        UpdateDB,          //  DBの内容が更新されたからView系は更新せよ
        DeleteAssets,      //  選択したアセットを削除する必要がある
        procEnd,
        changeSettings,
        ImportProgress,    //  Import.dll関連
        ImportCopy1Finished,
        ImportProgressEnd,
        ImportCancel,
        ImportTag,
        InsertNewDeviceSelect,
        AlreadyResigtered,
        /// <summary>
        /// BOOTfromEDIUS is 12 and BOOTfromService is 13; both numbers come only from position, so
        /// inserting a member above them shifts both.
        /// </summary>
        BOOTfromEDIUS,     //  Library.dllの高速起動用の呼び出し
        BOOTfromService,   //  MediaCenterService.exeからの高速起動用の呼び出し
        TestAlive,         //  生きてるかテスト
        CopyCommandFromPD, //ディスクトップアプリからのコピー命令の文字列を受け取る
        CopyCommandFromID, //File Import設定画面からの登録数コピーの反映
        EndDeskTopApp,     //ディスクトップアプリケーションを閉じる（Libを先に閉じた場合デッドロックする）
        UpData,            //デバイスの取り外し
        RegisterFiles,     //ファイルの登録からの再登録
        CopyCommand,       //コピー処理を実行する
        StartBrowser
    }
}
