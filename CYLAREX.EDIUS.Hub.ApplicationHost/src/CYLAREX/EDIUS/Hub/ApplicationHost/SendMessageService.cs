/*
 * Posts key/value messages to a message service on localhost, whose port comes from EHServiceUtil
 * for the Message service. Each instance builds a new HttpClient into the shared static field.
 * sendMessageService serializes the pair to JSON and posts it, waits briefly and drops any
 * failure.
 */
using EHServiceUtility;
using Newtonsoft.Json;
using System;
using System.Net.Http;
using System.Text;

namespace CYLAREX.EDIUS.Hub.ApplicationHost
{
    public class SendMessageService
    {
        public static HttpClient HttpClient;                    /// <summary> http client _http_client class instance. </summary>
        private readonly string msgEndPoint = "http://localhost:{0}/edius-hub/message/v1/messages/{1}?subject={2}";

        [JsonObject("keyValue")]
        public class keyValue
        {
            [JsonProperty("key")]
            public string key { get; set; }

            [JsonProperty("value")]
            public string value { get; set; }
        }

        public SendMessageService()
        {
            System.Net.ServicePointManager.SecurityProtocol =
                System.Net.SecurityProtocolType.Tls |
                System.Net.SecurityProtocolType.Tls11 |
                System.Net.SecurityProtocolType.Tls12;
            var msgHandler = new HttpClientHandler();
            // Each construction replaces the static client, so all instances send through
            // whichever client was created last.
            HttpClient = new HttpClient(msgHandler);
            HttpClient.DefaultRequestVersion = new Version(2, 0);           /// 強制アップグレードに対応させるため http2.0 を指定し Upgrade:h2c セッションにする。
        }

        public void sendMessageService(string _key, string _value)
        {
            try
            {
                var portNo = EHServiceUtil.GetServicePortSetting(serviceEnum.Message);
                var msgUrl = string.Format(msgEndPoint, 
                                           portNo.ToString(), 
                                           "eh-logging",
                                           "event.webapp");


                keyValue kv = new keyValue();
                kv.key = _key;
                kv.value = _value;

                String moji = JsonConvert.SerializeObject(kv);
                var content = new StringContent(moji,
                                                 Encoding.UTF8,
                                                 "application/json");         // expected "POST && ContentType application/json"
                // Wait returns after at most three seconds. A request still pending keeps running
                // in the background and its result is not checked. Failures surface as exceptions,
                // which the catch below discards.
                HttpClient.PostAsync(msgUrl, content).Wait(new TimeSpan(0, 0, 3));
            }
            catch (Exception) 
            { 
            }
        }
    }
}
