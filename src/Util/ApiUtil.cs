/*
 * Talks to the tool's server through one shared static HttpClient. It posts JSON bodies built from
 * dictionaries and reads the notice as JSON. Each call handles failure in its own way: usage posts
 * only log, contact posts rethrow as MemeMoriException, and the notice read falls back to an empty
 * model. Callers discard the StatisticAsync task, so its catch keeps errors from going unobserved.
 */
using MementoMoriTool.Model;
using MementoMoriTool.MMException;
using NLog.LayoutRenderers;
using System;
using System.Collections.Generic;
using System.Net.Http;
using System.Net.Http.Json;
using System.Text;
using System.Text.Json;
using System.Threading.Tasks;

namespace MementoMoriTool.Util
{
    internal class ApiUtil
    {
        private static readonly string URL = Environment.GetEnvironmentVariable("MEMENTOMORI_API_URL") ?? "https://api.tool-site.example/log-web";

        private readonly static NLog.Logger logger = NLog.LogManager.GetLogger("fileLogger");
        /// <summary>
        /// Shared for the lifetime of the process, so connections are reused across calls.
        /// </summary>
        private readonly static HttpClient client = new HttpClient();

        /// <summary>
        /// 使用統計送信
        /// </summary>
        /// <param name="execName">ボタンのどれか押されたか等</param>
        public static async Task StatisticAsync(string uri,string execName, string memo) 
        {
            try
            {
                // The version tag is added to memo before serializing, so every record can be told
                // apart by version.
                memo += ", ver=1.0";
                Dictionary<string, object> body = new()
                {
                    {"accountName", "mementmori"},
                    {"executeName", execName},
                    { "memo", memo },
                };

                // The endpoint is the base URL plus /statistic plus the uri argument, such as
                // /statistic/startup. The response status is not checked, so only failures that
                // throw reach the catch.
                string json = JsonSerializer.Serialize(body);
                using StringContent content = new(json, Encoding.UTF8,"application/json");
                //バージョンの区別ができるようにしてあげる
                using HttpResponseMessage res = await client.PostAsync(URL + "/statistic" + uri, content);
            }
            catch (Exception e)
            {
                logger.Error("使用統計送信に失敗", e);
            }
        }

        public static async Task ContactAsync(string msg) 
        {
            try
            {
                Dictionary<string, object> body = new()
                {
                    { "message", msg },
                    {"accountName", "mementmori"}
                };

                string json = JsonSerializer.Serialize(body);

                using StringContent content = new(json, Encoding.UTF8,"application/json");
                using HttpResponseMessage res = await client.PostAsync(URL + "/contact", content);
            }
            catch (Exception e)
            {
                // The error is logged and then rethrown wrapped, so callers of this method must
                // catch MemeMoriException.
                logger.Error(e);
                throw new MemeMoriException("コンタクトメッセージ送信に失敗", e);
            }
        }

        public static async Task<NotificationModel> GetNotificationAsync() 
        {
            try
            {
                using HttpResponseMessage res = await client.GetAsync(URL + "/notification/mememori");
                return JsonSerializer.Deserialize<NotificationModel>(res.Content.ReadAsStringAsync().Result);
            }
            catch (Exception)
            {
                // Any failure, including a body that is not valid JSON, yields a new
                // NotificationModel whose fields keep their defaults.
                return new NotificationModel();
            }
            
        }
    }
}
