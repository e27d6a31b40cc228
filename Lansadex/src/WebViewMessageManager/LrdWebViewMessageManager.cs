/*
 * Routes WebView2 web messages to a single MessageReceived event. The constructor subscribes to
 * WebMessageReceived; each incoming string is parsed as JSON and its messageType is read
 * case-insensitively. Send messages raise the event and discard its result; Post messages need a
 * requestId and receive a Response message holding either the handler's return value or an error.
 * Disposing unsubscribes from the WebView, after which no more messages are handled.
 */
using Microsoft.Web.WebView2.Core;
using System;
using System.Text.Json;

namespace Days.WebViewMessageManager
{
    /// <summary>
    /// WebView2のWebメッセージ送受信を管理するクラス（非同期通信対応）
    /// </summary>
    public class LrdWebViewMessageManager : IDisposable
    {
        /// <summary>
        /// Send/PostのWebMessage受信時に呼び出される
        /// </summary>
        public event Func<object?, WebViewMessageEventArgs, object?>? MessageReceived;

        /// <summary>
        /// CoreWebView2オブジェクト
        /// </summary>
        private readonly CoreWebView2 _webView;

        /// <summary>
        /// イベント（WebMessage）購読解除用フラグ（重複解除防止）
        /// </summary>
        private bool _disposed = false;

        /// <summary>
        /// コンストラクタ
        /// </summary>
        /// <param name="webView">CoreWebView2のインスタンス</param>
        public LrdWebViewMessageManager(CoreWebView2 webView)
        {
            // 引数null以外であれば初期化代入を行う
            _webView = webView ?? throw new ArgumentNullException(nameof(webView));

            // WebMessageReceived イベントを購読登録する
            _webView.WebMessageReceived += OnWebMessageReceived;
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
                if (_webView is not null)
                {
                    // After this removal no further messages reach OnWebMessageReceived; _webView
                    // stays referenced but unused.
                    _webView.WebMessageReceived -= OnWebMessageReceived;
                }
            }

            // 解放済みとする
            _disposed = true;
        }

        /// <summary>
        /// WebMessage受信ハンドラ
        /// </summary>
        /// <param name="sender">イベント発生元</param>
        /// <param name="e">受信テキストPOST情報</param>
        private void OnWebMessageReceived(object? sender, CoreWebView2WebMessageReceivedEventArgs e)
        {
            // Every exception, including malformed JSON, a non-string requestId and exceptions
            // from Send handlers, ends in the empty catch below, so such messages get no reply.
            try
            {
                // メッセージ受信を文字列として取得する
                string? messageJson = e.TryGetWebMessageAsString();

                // nullチェック
                if (string.IsNullOrEmpty(messageJson)) return;

                // JSONメッセージのパース
                using var jsonDoc = JsonDocument.Parse(messageJson);
                // root and every JsonElement passed on are valid only until jsonDoc is disposed at
                // the end of this method, so handlers must not keep MessageData afterwards.
                var root = jsonDoc.RootElement;

                // メッセージタイプの識別
                if (!root.TryGetProperty("messageType", out var messageTypeElement)) return;

                string? messageTypeString = messageTypeElement.GetString();

                // Case-insensitive parsing accepts "send", "Post" or "POST" alike; a null or
                // unknown name makes the message ignored.
                if (!Enum.TryParse<WebViewMessageType>(messageTypeString, true, out var messageType)) return;

                // メッセージ送信用swtich文処理
                switch (messageType)
                {
                    // メッセージ送信（Web）
                    case WebViewMessageType.Send:
                        HandleSendMessage(root);
                        break;
                    // メッセージ受信（App）
                    case WebViewMessageType.Post:
                        HandlePostMessage(root);
                        break;
                    // Response and any other parsed values are ignored, so responses posted back
                    // by the page do nothing here.
                    default:
                        break;
                }
            }
            catch (Exception)
            {
                // メッセージ処理中の例外
            }
        }

        /// <summary>
        /// SendメッセージのWebメッセージ受信ハンドラ
        /// </summary>
        /// <param name="messageElement">受信メッセージのJsonElement</param>
        private void HandleSendMessage(JsonElement messageElement)
        {
            // Send messages need no requestId, and the handler's return value is dropped, so the
            // page never gets a reply.
            var args = new WebViewMessageEventArgs
            {
                MessageType = WebViewMessageType.Send,
                MessageData = messageElement
            };

            // 実処理への橋渡し処理
            MessageReceived?.Invoke(this, args);
        }

        /// <summary>
        /// PostメッセージのWebメッセージ受信ハンドラ
        /// </summary>
        /// <param name="messageElement">受信メッセージのJsonElement</param>
        private void HandlePostMessage(JsonElement messageElement)
        {
            // requestId must be a JSON string; GetString on a number throws, and the outer handler
            // then drops the message.
            string? requestId = null;

            // リクエストIDを出力へセットする
            if (messageElement.TryGetProperty("requestId", out var requestIdElement))
            {
                requestId = requestIdElement.GetString();
            }

            // リクエストIDチェック
            if (string.IsNullOrEmpty(requestId))
            {
                // リクエストIDが無ければ終了（SendメッセージとPostメッセージとの相違点になる）
                return;
            }

            // イベント引数を生成する
            var args = new WebViewMessageEventArgs
            {
                MessageType = WebViewMessageType.Post,
                MessageData = messageElement,
                RequestId = requestId
            };

            // Web処理への返送（Payload=Dataのみ）
            try
            {
                // With several subscribers, the Func event returns only the last handler's value;
                // with none it returns null, and a success response with null data is still sent.
                var result = MessageReceived?.Invoke(this, args);
                SendSuccessResponse(requestId, result);
            }
            catch (Exception ex)
            {
                // The exception's message text is sent to the page under code "InternalError"; the
                // stack trace and inner exceptions are not.
                SendErrorResponse(
                  requestId,
                  new WebViewError { Code = "InternalError", Message = ex.Message });
            }
        }

        /// <summary>
        /// 成功レスポンスを送信
        /// </summary>
        /// <param name="requestId">リクエストID</param>
        /// <param name="data">レスポンスデータ</param>
        public void SendSuccessResponse<T>(string requestId, T data)
        {
            // data is stored as object, so the serializer writes it by its runtime type rather
            // than by T.
            var response = new WebViewResponse<object>
            {
                MessageType = WebViewMessageType.Response,
                RequestId = requestId,
                Data = data,
                Error = null,
                Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            };

            // Camel case turns Items into items and ApplicationPackageFamilyName into
            // applicationPackageFamilyName, and writes MessageType as a camel-cased string; only
            // this path adds the OpenWithCommand converter, since error responses carry no data.
            var options = new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                Converters =
                {
                    new System.Text.Json.Serialization.JsonStringEnumConverter(JsonNamingPolicy.CamelCase),
                    new OpenWithCommandConverter()
                }
            };

            string jsonResponse = JsonSerializer.Serialize(response, options);
            // The reply is posted as a raw JSON string, so the page must parse it and match it by
            // its requestId.
            _webView.PostWebMessageAsString(jsonResponse);
        }

        /// <summary>
        /// エラーレスポンスを送信
        /// </summary>
        /// <param name="requestId">リクエストID</param>
        /// <param name="error">エラー情報</param>
        public void SendErrorResponse(string requestId, WebViewError error)
        {
            var response = new WebViewResponse<object>
            {
                MessageType = WebViewMessageType.Response,
                RequestId = requestId,
                Data = null,
                Error = error,
                Timestamp = DateTimeOffset.UtcNow.ToUnixTimeMilliseconds(),
            };

            // Error responses use the same naming and enum options, so the page sees the same
            // field names as on success.
            var options = new JsonSerializerOptions
            {
                PropertyNamingPolicy = JsonNamingPolicy.CamelCase,
                Converters = { new System.Text.Json.Serialization.JsonStringEnumConverter(JsonNamingPolicy.CamelCase) }
            };

            string jsonResponse = JsonSerializer.Serialize(response, options);
            _webView.PostWebMessageAsString(jsonResponse);
        }
    }

    /// <summary>
    /// Webメッセージ受信イベントの引数
    /// </summary>
    public class WebViewMessageEventArgs : EventArgs
    {
        /// <summary>
        /// メッセージタイプ
        /// </summary>
        public WebViewMessageType MessageType { get; set; }

        /// <summary>
        /// リクエストID（Postメッセージの場合）
        /// </summary>
        public string? RequestId { get; set; }

        /// <summary>
        /// メッセージデータ
        /// </summary>
        public JsonElement MessageData { get; set; }
    }
}
