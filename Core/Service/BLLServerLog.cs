/*
 * Reports exceptions or messages to a remote log endpoint by posting a form field named msg that
 * holds an EasyException as JSON. Both overloads share one static timestamp, so within one second
 * of an accepted report any call from either overload returns without sending. An accepted report
 * builds its payload, reads the endpoint from the ServerLogAddress app setting, and posts on a
 * task the caller never waits for. Failures are only written to the console. App is copied into
 * every report, so it should be set first; otherwise that field is null.
 */
using Core.Dto;
using System;
using System.Collections.Generic;
using System.IO;
using System.Runtime.Serialization.Json;
using System.Text;
using System.Threading.Tasks;
using System.Net.Http;

namespace Core.Service
{
    public class BLLServerLog
    {
        private static long lastTickDate = 0;
        /// <summary>
        /// Ticks are 100 ns each, so 10,000,000 ticks is one second.
        /// </summary>
        private static long interval = 10000000; //1秒

        private static DataContractJsonSerializer serializer = new DataContractJsonSerializer(typeof(EasyException));

        public static string App { get; set; }

        /// <summary>
        /// 使用C# Post访问远程服务方法.
        /// </summary>
        /// <param name="e">异常.</param>
        public static void HttpClientDoPost(Exception e)
        {
            // Example: a report accepted at tick T blocks further reports until T + 10,000,000. A
            // call at T + 9,999,999 is dropped and does not move the timestamp.
            if (DateTime.Now.Ticks - lastTickDate < interval)
            {
                return;
            }

            // The timestamp is taken before sending, so the throttle applies even if the post
            // later fails.
            lastTickDate = DateTime.Now.Ticks;

            // The lambda captures e; the work begins at Start, and this method returns right
            // after.
            Task t = new Task(async () =>
            {
                try
                {
                    EasyException easyEx = new EasyException();
                    easyEx.OsVersion = Environment.OSVersion.VersionString;
                    easyEx.StackTrace = e.StackTrace;
                    easyEx.App = App;
                    easyEx.Message = e.Message;
                    using (MemoryStream stream = new MemoryStream())
                    {
                        // The serializer writes UTF-8 JSON into the stream; rewinding to 0 lets
                        // the whole content be read back into a byte array of the same length.
                        serializer.WriteObject(stream, easyEx);
                        byte[] bytes = new byte[stream.Length];
                        stream.Position = 0;
                        stream.Read(bytes, 0, (int)stream.Length);
                        String JSONString = Encoding.UTF8.GetString(bytes);

                        // A missing setting gives null, and new Uri(null) then throws inside the
                        // try, so the report is dropped and only the message is printed.
                        var url = System.Configuration.ConfigurationManager.AppSettings["ServerLogAddress"];

                        HttpClientHandler handler = new HttpClientHandler() { AutomaticDecompression = System.Net.DecompressionMethods.None };
                        using (HttpClient httpclient = new HttpClient(handler))
                        {
                            httpclient.BaseAddress = new Uri(url);
                            Dictionary<string, string> postData = new Dictionary<string, string>
                                {
                                    { "msg", JSONString}
                                };
                            HttpContent formContent = new FormUrlEncodedContent(postData);
                            // The full URL is passed again even though BaseAddress is set; an
                            // absolute request URI is used as is.
                            var response = await httpclient.PostAsync(url, formContent);
                            // 获取响应内容。
                            string result = await response.Content.ReadAsStringAsync();
                        }
                    }
                }
                catch (Exception ex1)
                {
                    Console.WriteLine(ex1.Message);
                }
            });

            t.Start();
        }

        public static void HttpClientDoPost(string msg)
        {
            // This overload builds the report before the task starts and sets no StackTrace, which
            // stays null in the JSON.
            if (DateTime.Now.Ticks - lastTickDate < interval)
            {
                return;
            }

            EasyException easyEx = new EasyException();
            easyEx.OsVersion = Environment.OSVersion.VersionString;
            easyEx.App = App;
            easyEx.Message = msg;

            lastTickDate = DateTime.Now.Ticks;

            Task t = new Task(async () =>
            {
                try
                {
                    var url = System.Configuration.ConfigurationManager.AppSettings["ServerLogAddress"];

                    HttpClientHandler handler = new HttpClientHandler() { AutomaticDecompression = System.Net.DecompressionMethods.None };
                    using (HttpClient httpclient = new HttpClient(handler))
                    {
                        httpclient.BaseAddress = new Uri(url);
                        Dictionary<string, string> postData = new Dictionary<string, string>
                                {
                                    { "msg", Newtonsoft.Json.JsonConvert.SerializeObject(easyEx)}
                                };
                        HttpContent formContent = new FormUrlEncodedContent(postData);
                        var response = await httpclient.PostAsync(url, formContent);
                        // 获取响应内容。
                        string result = await response.Content.ReadAsStringAsync();
                    }
                }
                catch (Exception ex1)
                {
                    Console.WriteLine(ex1.Message);
                }
            });

            t.Start();
        }
    }
}
