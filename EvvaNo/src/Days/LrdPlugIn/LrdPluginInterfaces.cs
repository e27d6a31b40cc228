using System.Windows.Media;
using System.Windows;
using System.Windows.Media.Imaging;
using System.Threading.Tasks;
using System.Runtime.Serialization.Json;
using System.Globalization;


namespace Days.LrdPlugIn
{
	/// <summary>
	/// Setting bCancel to true inside a handler asks the uploader to stop; the desc variant also
	/// carries a text description.
	/// </summary>
	public delegate void Upload_ProgressChangedDescHandler(string desc,  ulong bytesent, ulong bytotal, ref bool bCancel);
	public delegate void Upload_ProgressChangedHandler(ulong bytesent, ulong bytotal, ref bool bCancel);
	public delegate void Upload_StartedHandler(string name);
	public delegate void Upload_UploadfinishedHandler(string context);
	public delegate void UpdateParameterHandler(string json);
	public delegate void Upload_UploadfinishedHandler2(object context);
	public delegate void Upload_SelectedItemHander(string uri);

	/// <summary>
	/// 旧命名Plugin情報Getter
	/// </summary>
	public interface ILrdPlugInInterface
	{
		/// <summary>
		/// very old style
		/// </summary>
		string GetValidPlugIn();

		/// <summary>
		/// プラグインのマニフェスト情報に記された "name" の内容を取得します。
		/// </summary>
		string GetPlugInName();

		/// <summary>
		/// 現在未使用。
		/// </summary>
		string GetPlugInMatchedName();

		/// <summary>
		/// 「転送」と「インポート」分類を統合。拡張性を持たせるためにInt型を採用。
		/// </summary>
		int GetPlugInType();

		/// <summary>
		/// プラグインの用途説明としてマニフェスト情報に記された内容を取得します。
		/// </summary>
		string GetPlugInDescription();

		/// <summary>
		/// プラグインアイコンとして画像を渡す、WPF ならこうしてくれ、、、
		/// プラグイン開発者スイマセン WPFに無知なのです。
		/// </summary>
		System.Windows.Media.ImageSource GetPlugInIconSource();

		/// <summary>
		/// 開発者の名前、何でもいいんだけど文字列は返してくれ
		/// ここもIxmeZoPluginですよっと、
		/// </summary>
		string GetPlugInVenderName();

		/// <summary>
		/// プラグインのバージョン、
		/// </summary>
		string GetPlugInVersionInfo();

		/// <summary>
		/// Plugin Interface ver1.0 Capabilitiesを満たしておらず、Vers.1.0 PlugInだと認識されたPlugInに対し、
		/// ホストアプリケーションから渡される Version情報にはリザーブビットが足りないので、自バージョン番号付きの Versionを供給する。
		/// </summary>
		/// <returns></returns>
		long GetCapabilities();
	}

	/// <summary>
	/// Entry is the first call; the host then builds its upload UI from GetControl and passes file
	/// name, thumbnail, comment and duration before calling Execute.
	/// </summary>
	public interface ILrdPlugInUploader
	{
		/// <summary>
		/// EDIUS Ver1.0(PlugIn Ver1.0) のUpdateparameter 命名に対応したので、再宣言している。
		/// </summary>
		event UpdateParameterHandler UpdateParameter;

		/// <summary>
		/// イベント拡張。UploadStarted
		/// </summary>
		event Upload_StartedHandler Upload_Started;

		/// <summary>
		/// オリジナル Upload_ProgressChanged
		/// </summary>
		event Upload_ProgressChangedHandler Upload_ProgressChanged;

		/// <summary>
		/// オリジナル Upload_Finished
		/// </summary>
		event Upload_UploadfinishedHandler Upload_Uploadfinished;
        /// <summary>
        /// Raised with the URI of the item the user picked.
        /// </summary>
        event Upload_SelectedItemHander Upload_SelectedItem;
        /// <summary>
        /// このメソッド最初に呼び出されるメソッド
        /// EDIUSでログインダイアログを叩かせるのもココだよ
        ///　引数にあるのはシステムプロパティ列挙しただけのモノで、現在はUIカルチャと動作PCが乗算根号されたものだけだよ
        /// </summary>
        /// <returns></returns>
        bool Entry(string name, CultureInfo culture);

        /// <summary>
        /// EDISU側でアップロード時のコントロールを供給するため 
        /// ここは前の時代から使っているからまともにファイルいじってた
        /// のを洗い替えたときに子コントロールを追加するようにしたよ
        /// </summary>
        /// <param name="json"></param>
        /// <returns></returns>
        object GetControl(string json);

        /// <summary>
        /// 設定関連用のコントロール要求
        /// 非同期設計
        /// </summary>
        /// <returns></returns>
        Task<object> GetSettingControl(string json);

        /// <summary>
        /// These identify the service and signed-in user to the host, so they are only meaningful
        /// after Entry succeeds.
        /// </summary>
        string GetServiceName();
        string GetUserID();

        /// <summary>
        /// this method when file upload
        /// Do not get the file variation UploadName
        /// </summary>
        /// <param name="videoName"></param>
        /// <returns></returns>
        bool SetUploadFileName(object videoName);

        bool SetThumbnail(BitmapSource Bitmap);
        bool SetComment(string com);

        /// <summary>
        /// The duration arrives as a string; its format is decided by the host.
        /// </summary>
        bool SetDuration(string duration);

        /// <summary>
        /// Starts the upload; progress, completion and cancellation are reported through the events
        /// above rather than a return value.
        /// </summary>
        void Execute();

    }

    /// <summary>
    /// Adds a description-carrying progress event because the base finished event is reserved for
    /// the uploader's own context.
    /// </summary>
    public interface ILrdPlugInUploader2 : ILrdPlugInUploader
	{
		/// <summary>
		/// upload完了後に 
		/// ILrdPlugInUploaderの　Upload_UploadfinishedはUploaderがコンテクストを伝達する契約のため利用できません
		/// そこでこの再宣言のイベントを使ってわざととりこませます。
		/// ファイルのアップロードが完了したと同時に発火するけど、情報取得はそっからだいぶ後だよお
		/// 
		/// ただしく契約者がイベント処理を実装して待受状態にしていれば、dotNetのEvent呼び出しと同構造でアドレスを返信できるのがミソなんだよぉ
		/// </summary>
		event Upload_ProgressChangedDescHandler Upload_DescriptionChange;
	}
	/// <summary>
	/// 複数連続Uploadイベント発令用のIF そもそも対応コントロールは用意していないが PlugInは用意しておくぜ 1.0.5では実験的につかう
	/// </summary>
	public interface ILrdPlugInUploader3 : ILrdPlugInUploader2,ILrdPlugInUploader
    {
        /// <summary>
        /// Finished event carrying an object context instead of a string, for consecutive uploads.
        /// </summary>
        event Upload_UploadfinishedHandler2 Upload_Uploadfinished2;
    }
}
