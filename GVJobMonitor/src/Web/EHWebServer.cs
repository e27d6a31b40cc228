/*
 * Runs a WebSocket endpoint on an HttpListener and passes each text message, read as JSON with cmd
 * and value fields, to RequestOperation. StartServer blocks its calling thread in WebLoop, which
 * accepts requests one at a time: it answers non-WebSocket requests with 400, upgrades from a
 * non-loopback Origin with 403, and hands the rest to ProcessRequest. ProcessRequest keeps the
 * socket in the client list while it reads, then removes and disposes it. StopServer cancels the
 * shared token and closes the listener, which ends the accept loop and pending receives.
 */
using JobMonitorExeWithHTML.Properties;
using Newtonsoft.Json;
using Newtonsoft.Json.Serialization;
using Reactive.Bindings;
using Reactive.Bindings.Extensions;
using System;
using System.Collections.Generic;
using System.Linq;
using System.Net;
using System.Net.WebSockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace JobMonitorExeWithHTML.Web
{
    /// <summary>
    /// Receives the cmd and value of each message; toastMessage and EHJobPropertyWindow.Open have
    /// this shape.
    /// </summary>
    public delegate void RequestHandler(string cmd, string value);
    #region [ ***** EHWebServer ***** ]
    /// <summary>
    /// websocketサーバー
    /// </summary>
    public class EHWebServer
    {
        /// <summary>
        /// Sockets that are in their receive loop; GetClients exposes this list.
        /// </summary>
        private readonly List<WebSocket> client =  new List<WebSocket>();
        public RequestHandler RequestOperation = null;
        /// <summary>
        /// Static, so it is shared by all instances; it is set true when a socket is accepted.
        /// </summary>
        public static ReactiveProperty<bool> IsConnect { get; private set; } = new ReactiveProperty<bool>(false);
        /// <summary>
        /// 実行フラグ
        /// </summary>
        private bool IsRunning = false;
        /// <summary>
        /// HttlistnerSocket
        /// </summary>
        private System.Net.HttpListener http;
        /// <summary>
        /// 終了用CancellationTokenSource
        /// </summary>
        public System.Threading.CancellationTokenSource cts = new System.Threading.CancellationTokenSource();
        /// <summary>
        /// サーバー開始処理
        /// </summary>
        public void StartServer()
        {
            try
            {
                http = new HttpListener();

                // Only requests under this fixed localhost path reach the loop.
                http.Prefixes.Add("http://localhost:8080/edius/v1/jobMonitor/");
                http.Start();
                // Has to be true before the loop starts, or the while condition exits at once.
                IsRunning = true;

                // 非同期でリクエスト受付をシーケンシャルに処理
                WebLoop().Wait();
            }
            catch
            {  
            }
            
        }
        /// <summary>
        /// サーバー終了
        /// </summary>
        public void StopServer()
        {
            try
            {
                // Clearing the flag stops the loop after its current request; cancelling stops the
                // pending receives; closing makes the pending GetContextAsync throw, which breaks
                // the loop.
                IsRunning = false;

                //cts.Token可能できないためcts.Cancelを行っている
                cts.Cancel();
                http.Close();
            }
            catch
            {  
            }
        }
        private async Task WebLoop()
        {
            while (IsRunning)
            {
                try
                {
                    HttpListenerContext context = await http.GetContextAsync();

                    // The origin check runs before the upgrade is accepted.
                    if (context.Request.IsWebSocketRequest && !IsLocalOrigin(context.Request.Headers["Origin"]))
                    {
                        context.Response.StatusCode = 403;
                        context.Response.Close();
                    }
                    else if (context.Request.IsWebSocketRequest)
                    {
                        // The returned task is not awaited, so the loop goes back to accepting
                        // while this socket is served.
                        ProcessRequest(context);
                        // 終了判定
                        if (cts.IsCancellationRequested)
                        {
                            break;
                        }
                    }
                    else
                    {
                        context.Response.StatusCode = 400;
                        context.Response.Close();
                    }
                }
                catch
                {
                    // Any exception, including the one raised when the listener is closed, ends
                    // the loop.
                    break;
                }
            }
        }
        /// <summary>
        /// Only cancels the receives; the listener and the accept loop keep running.
        /// </summary>
        public void Close()
        {
            cts.Cancel();
        }

        /// <summary>
        /// Originヘッダーがローカルホストを示すか(ヘッダーなしの非ブラウザクライアントは許可)
        /// </summary>
        private static bool IsLocalOrigin(string origin)
        {
            if (string.IsNullOrEmpty(origin)) return true;
            // An origin on localhost passes, any other host is refused, and a string that is not
            // an absolute URI is refused.
            return Uri.TryCreate(origin, UriKind.Absolute, out Uri uri) && uri.IsLoopback;
        }


        private async Task ProcessRequest(HttpListenerContext context)
        {
            var wsc = await context.AcceptWebSocketAsync(null);
            WebSocket ws = wsc.WebSocket;

            client.Add(ws);
            IsConnect.Value = true;
            while (ws.State == WebSocketState.Open)
                {
                    try
                    {
                        // Each receive fills at most this 1024-byte buffer, and only the first
                        // ret.Count bytes are decoded.
                        var buff = new ArraySegment<byte>(new byte[1024]);
                        // With the token, Cancel interrupts a receive that is waiting.
                        var ret = await ws.ReceiveAsync(buff, cts.Token);
                        if (ret.MessageType == WebSocketMessageType.Text)
                        {
                                string json = Encoding.UTF8.GetString(buff.Take(ret.Count).ToArray());

                                // For example, {"cmd":"toast","value":"a,b,c"} gives Cmd "toast"
                                // and Value "a,b,c".
                                CmdModel cmd = JsonConvert.DeserializeObject<CmdModel>(json);

                                this.RequestOperation(cmd?.Cmd, cmd.Value);
                        }
                        else if (ret.MessageType == WebSocketMessageType.Close)
                        {
                                break;
                        }
                    }
                    catch
                    {
                        // Other errors are ignored, and the loop goes on while the socket is still
                        // open.
                        if (cts.IsCancellationRequested)
                        {
                            break;
                        }
                    }

            }
            try
            {
                // The socket is removed before it is disposed, so GetClients never returns a
                // disposed socket that was handled here.
                if (ws != null) client?.Remove(ws);
                ws?.Dispose();
                ws = null;
                context.Response.Close();
            }
            catch
            {
            }
        }
        public List<WebSocket> GetClients()
        {
            // Returns the live list, not a copy.
            return this.client;
        }

        [JsonObject("cmd")]
        public class CmdModel
        {
            [JsonProperty(propertyName: "cmd")]
            public string Cmd
            {
                get; set;
            }
            [JsonProperty(propertyName: "value")]
            public string Value
            {
                get; set;
            }

        }
    }
    #endregion
}
