namespace CYLAREX.EDIUS.Hub
{
    /// <summary>
    /// Marker types only. The type argument keeps buffers, sinks and channels separate per kind of
    /// change in dependency injection.
    /// </summary>
    public class ChangeTag { }

    /// <summary>
    /// アセット更新の変更情報を保持するオブジェクトのタグ
    /// </summary>
    public class AssetChangeTag : ChangeTag { }

    /// <summary>
    /// レンダリングジョブ更新の変更情報を保持するオブジェクトのタグ
    /// </summary>
    public class RenderJobChangeTag : ChangeTag { }

    /// <summary>
    /// 設定更新の変更情報を保持するオブジェクトのタグ
    /// </summary>
    public class ConfigChangeTag : ChangeTag { }

    /// <summary>
    /// キュー管理状態更新の変更情報を保持するオブジェクトのタグ
    /// </summary>
    public class QueueChangeTag : ChangeTag { }

    /// <summary>
    /// ユーザー情報更新の変更情報を保持するオブジェクトのタグ
    /// </summary>
    public class IdentityChangeTag : ChangeTag { }
}
