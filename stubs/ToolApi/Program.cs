/*
 * Stand-in for the tool's web server, for trying the program and for the tests; not the real
 * server. It answers GET notification/mememori with data/notification.json, read at each request,
 * and appends each POST to statistic/… or contact, with its JSON body, to data/requests.log.
 */
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace ToolApi
{
    public static class Program
    {
        public static async Task Main(string[] args)
        {
            var prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/log-web/";
            Start(prefix, Path.GetFullPath("data"));
            Console.WriteLine($"{prefix} で待ち受け中 (Ctrl+C で終了)");
            await Task.Delay(Timeout.Infinite);
        }

        /// <summary>
        /// 指定の prefix で待ち受けを始める。返した HttpListener の Stop で止まる。
        /// </summary>
        public static HttpListener Start(string prefix, string dataFolder)
        {
            var listener = new HttpListener();
            listener.Prefixes.Add(prefix);
            listener.Start();
            _ = Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try
                    {
                        context = await listener.GetContextAsync();
                    }
                    catch (Exception) when (!listener.IsListening)
                    {
                        return;
                    }
                    Answer(context, dataFolder);
                }
            });
            return listener;
        }

        private static void Answer(HttpListenerContext context, string dataFolder)
        {
            var request = context.Request;
            var path = request.Url.AbsolutePath;
            var response = context.Response;
            if (request.HttpMethod == "GET" && path.EndsWith("/notification/mememori"))
            {
                var body = Encoding.UTF8.GetBytes(File.ReadAllText(Path.Combine(dataFolder, "notification.json")));
                response.ContentType = "application/json";
                response.OutputStream.Write(body);
            }
            else if (request.HttpMethod == "POST" && (path.Contains("/statistic/") || path.EndsWith("/contact")))
            {
                using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
                var line = $"{path} {reader.ReadToEnd()}";
                File.AppendAllText(Path.Combine(dataFolder, "requests.log"), line + Environment.NewLine);
                Console.WriteLine(line);
            }
            else
            {
                response.StatusCode = 404;
            }
            response.Close();
        }
    }
}
