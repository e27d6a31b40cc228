/*
 * Bridges page messages to OpenWith actions. The constructor wraps the CoreWebView2 in an
 * LrdWebViewMessageManager and answers each Send or Post message by handing its "data" object to
 * ProcessRequest, which dispatches on requestType. A list request builds Win32 and UWP entries and
 * records every listed Win32 command in a static set shared by all instances. An execute request
 * for a "win32" command runs only if that exact string is already in the set, so a list request
 * must come first.
 */
using Days.ClientApplication;
using Days.WebViewMessageManager;
using Microsoft.Web.WebView2.Core;
using System;
using System.CodeDom;
using System.Collections.Generic;
using System.Drawing.Printing;
using System.IO;
using System.Text;
using System.Text.Json;
using static Days.ClientApplication.LrdOpenWithCommand;

namespace Days.WebViewCommandProcessor
{
    /// <summary>
    /// WebViewからHtmlを介し、受取るメッセージの錯綜流れの全体を担う
    /// </summary>
    public class WebViewCommandProcessor : IDisposable
    {
        /// <summary>
        /// LrdWebViewMessageManager
        /// </summary>
        private LrdWebViewMessageManager? _messageManager;

        /// <summary>
        /// イベント（WebMessage）購読解除用フラグ（重複解除防止）
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// アプリケーションリストとしてWebViewへ提示したWin32コマンド
        /// </summary>
        private static readonly HashSet<string> _listedWin32Commands = new HashSet<string>(StringComparer.Ordinal);

        /// <summary>
        /// _listedWin32Commands の排他用オブジェクト
        /// </summary>
        private static readonly object _listedWin32CommandsLock = new object();

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="webView">CoreWebView2のインスタンス</param>
       public WebViewCommandProcessor(CoreWebView2 webView)
        {
            // The manager owns the WebMessageReceived subscription; disposing this processor
            // disposes it and stops further requests.
            _messageManager = new LrdWebViewMessageManager(webView);
            // The lambda's return value becomes the data of a Post response; for Send messages it
            // is discarded. Exceptions thrown here reach HandlePostMessage, which turns them into
            // an error response.
            _messageManager.MessageReceived += (sender, args) =>
            {
                if (args.MessageType == WebViewMessageType.Send ||
                    args.MessageType == WebViewMessageType.Post)
                {
                    // Expected shape, e.g.
                    // {"messageType":"post","requestId":"r1","data":{"requestType":"GetOpenWithList","targetPath":"C:\\a.txt"}}.
                    if (args.MessageData.TryGetProperty("data", out var dataElement) == false)
                    {
                        throw new ArgumentException("data property is missing", nameof(args.MessageData));
                    }

                    return ProcessRequest(dataElement);
                }

                // Response and other message types produce no data; the manager already routes
                // only Send and Post here.
                return null;
            };
        }

        /// <summary>
        /// IDisposable実装
        /// </summary>
        public void Dispose()
        {
            // リソース解放
            Dispose(true);

            // ファイナライザの呼び出し防止
            GC.SuppressFinalize(this);
        }

        /// <summary>
        /// リソース解放処理（マネージド対応）
        /// </summary>
        /// <param name="disposing">trueの場合は呼び出し元からの解放</param>
        protected virtual void Dispose(bool disposing)
        {
            // 既に解放済みであれば抜ける
            if (_disposed)
                return;

            // true: 呼び出し元から呼ばれてたら
            if (disposing)
            {
                // WebMessageReceivedイベントのアンバインディング
                // WebMessageReceivedイベントを起点として呼び出し元で保持された制御を手放すため
                if (_messageManager is not null)
                {
                    // The manager is kept referenced after disposal; the _disposed flag prevents a
                    // second Dispose call on it.
                    _messageManager.Dispose();
                }
            }

            // 解放済みとする
            _disposed = true;
        }

        /// <summary>
        /// リクエストデータを処理
        /// </summary>
        /// <param name="jsonData">JSON形式のリクエストデータ</param>
        /// <returns>処理結果またはnull</returns>
        public static object? ProcessRequest(JsonElement jsonData)
        {
            // requestType is matched exactly and case-sensitively against the switch cases below.
            if (!jsonData.TryGetProperty("requestType", out var requestTypeElement))
            {
                throw new ArgumentException("requestType property is missing", nameof(jsonData));
            }

            var requestTypeString = requestTypeElement.GetString();

            if (string.IsNullOrEmpty(requestTypeString))
            {
                // This validation runs outside the try, so these ArgumentExceptions, and the
                // InvalidOperationException GetString throws for a non-string value, reach the
                // caller unwrapped.
                throw new ArgumentException("requestType cannot be empty", "requestType");
            }

            try
            {
                switch (requestTypeString)
                {
                    case "GetOpenWithList":
                        // Only the list request returns data; the execute case breaks out and the
                        // method returns null.
                        return ProcessGetOpenWithListRequest(jsonData);
                    case "ExecuteOpenWithCommand":
                        ProcessExecuteCommandRequest(jsonData);
                        break;
                    default:
                        throw new NotSupportedException($"Request type '{requestTypeString}' is not supported");
                }
                return null;
            }
            catch (Exception ex) when (ex is not ArgumentException and not NotSupportedException)
            {
                // Argument and NotSupported exceptions pass through unchanged; others are wrapped
                // with the request type. A failed listing is wrapped twice, as an
                // InvalidOperationException whose inner exception is the one raised in
                // ProcessGetOpenWithListRequest.
                throw new InvalidOperationException($"Failed to process request of type '{requestTypeString}'", ex);
            }
        }

        /// <summary>
        /// 「開く」ボタンクリック (or 初期描画時) で提示されるアプリケーションリストの取得リクエスト処理メソッド
        /// </summary>
        /// <param name="jsonData"></param>
        /// <returns></returns>
        /// <exception cref="ArgumentException"></exception>
        /// <exception cref="InvalidOperationException"></exception>
        public static object? ProcessGetOpenWithListRequest(JsonElement jsonData)
        {
            if (!jsonData.TryGetProperty("targetPath", out var targetPathElement))
            {
                throw new ArgumentException("targetPath property is missing", nameof(jsonData));
            }

            var targetPath = targetPathElement.GetString();

            if (string.IsNullOrEmpty(targetPath))
            {
                throw new ArgumentException("targetPath cannot be empty", nameof(targetPath));
            }

            try
            {
                // Validation sits before the try, so a missing or empty targetPath surfaces as
                // ArgumentException rather than being wrapped.
                return GetOpenWithList(targetPath);
            }
            catch (Exception ex)
            {
                throw new InvalidOperationException($"Failed to get OpenWith list for path: {targetPath}", ex);
            }
        }

        /// <summary>
        /// ファイルを開くアプリケーションリストから当該アプリケーションを実行指示するメソッド
        /// </summary>
        /// <param name="jsonData"></param>
        /// <exception cref="ArgumentException"></exception>
        public static void ProcessExecuteCommandRequest(JsonElement jsonData)
        {
            // Expected command shapes: {"type":"win32","command":"..."},
            // {"type":"uwp","applicationPackageFamilyName":"...","path":"..."} and
            // {"type":"withDialog","path":"..."}.
            if (!jsonData.TryGetProperty("command", out var commandElement))
            {
                throw new ArgumentException("command property is missing", nameof(jsonData));
            }
            
            if (!commandElement.TryGetProperty("type", out var typeElement))
            {
                throw new ArgumentException("type property is missing", nameof(jsonData));
            }

            if (typeElement.GetString() == "withDialog")
            {
                if (!commandElement.TryGetProperty("path", out var pathElement))
                {
                    // For withDialog, a missing path ends the request silently, unlike the uwp
                    // branch, which throws.
                    return;
                }

                Days.ClientApplication.LrdOpenWithCommand.StartWithDialogProcess(pathElement.GetString());

                return;
            }
            else if (typeElement.GetString() == "win32")
            {
                if (!commandElement.TryGetProperty("command", out var commandStringElement))
                {
                    throw new ArgumentException("command property is missing", nameof(jsonData));
                }

                var win32Command = commandStringElement.GetString();

                // The Win32 command must equal, ordinally, a string that an earlier
                // GetOpenWithList call in this process listed; any other string is rejected before
                // StartWin32Process runs.
                if (!IsListedWin32Command(win32Command))
                {
                    throw new ArgumentException("command is not in the OpenWith list", nameof(jsonData));
                }

                LrdOpenWithCommand.StartWin32Process(win32Command);
            }
            else if (typeElement.GetString() == "uwp")
            {
                if (!commandElement.TryGetProperty("applicationPackageFamilyName", out var packageFamilyNameElement))
                {
                    throw new ArgumentException("applicationPackageFamilyName property is missing", nameof(jsonData));
                }

                if (!commandElement.TryGetProperty("path", out var pathElement))
                {
                    throw new ArgumentException("path property is missing", nameof(jsonData));
                }

                // Any type value other than the three handled falls through and the request
                // completes with no action.
                LrdOpenWithCommand.StartUWPProcess(packageFamilyNameElement.GetString(), pathElement.GetString());
            }
        }

        /// <summary>
        /// Fills one array sized for both lists, e.g. 3 Win32 and 2 UWP entries give indexes 0–2
        /// for Win32 and 3–4 for UWP, with the shared counter i carried from the first loop into
        /// the second.
        /// </summary>
        public static GetOpenWithListResult GetOpenWithList(string path)
        {
            GetOpenWithListResult result = new GetOpenWithListResult();
            
            var command = new LrdOpenWithCommand();

            var win32Result = command.createWin32OpenWithtList(path);
            var uwpResult = command.createUWPOpenWithtList(path);

            result.Items = new OpenWithItem[win32Result.Length + uwpResult.Length];

            int i = 0;
            foreach (var item in win32Result)
            {
                result.Items[i] = new OpenWithItem { Name = item.DisplayName, Command = new OpenWithCommandWin32 { Command = item.Command } };
                ++i;

                // Entries with a null command are still listed but never added to the set, so they
                // cannot be executed later; HashSet.Add ignores duplicates, so listing the same
                // path again does not grow it.
                if (item.Command is not null)
                {
                    // The set is static and shared by every instance, so additions and lookups are
                    // serialized under one lock.
                    lock (_listedWin32CommandsLock)
                    {
                        _listedWin32Commands.Add(item.Command);
                    }
                }
            }

            foreach (var item in uwpResult)
            {
                result.Items[i] = new OpenWithItem { Name = item.DisplayName, Command = new OpenWithCommandUWP { ApplicationPackageFamilyName = item.PackageFamilyName, Path = item.Path } };

                ++i;
            }

            return result;
        }

        private static bool IsListedWin32Command(string? command)
        {
            // A null or empty command never matches, even though the set could not contain it
            // anyway.
            if (string.IsNullOrEmpty(command))
            {
                return false;
            }

            lock (_listedWin32CommandsLock)
            {
                return _listedWin32Commands.Contains(command);
            }
        }

    }
}
