// Stand-in for the app's content host (MainApp.AppHost): a small server on 127.0.0.1:<port> serving one
// folder of app content. GET /Data/GetConfig?appname=X answers X/config.json, GET /a/X/<device id> answers
// X/index.html, any other path that file of the folder; a missing file is a 404.
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;

namespace ContentHost
{
    /// <summary>
    /// Loops forever on one thread, answering each request before accepting the next: the path
    /// picks a file under the root, its extension picks the content type (octet-stream when
    /// unknown), and every answer is logged with its status.
    /// </summary>
    internal static class Program
    {
        private static readonly Dictionary<string, string> ContentTypes = new Dictionary<string, string>
        {
            [".html"] = "text/html; charset=utf-8",
            [".json"] = "application/json; charset=utf-8",
            [".css"] = "text/css",
            [".js"] = "application/javascript",
            [".png"] = "image/png"
        };

        private static void Main(string[] args)
        {
            var port = args.Length > 0 ? int.Parse(args[0]) : 8080;
            var root = args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "content");
            var listener = new HttpListener();
            listener.Prefixes.Add("http://127.0.0.1:" + port + "/");
            listener.Start();
            Console.WriteLine("content host: http://127.0.0.1:" + port + "/ serving " + root);
            while (true)
            {
                var context = listener.GetContext();
                var parts = context.Request.Url.AbsolutePath.Trim('/').Split('/');
                string file;
                if (parts.Length == 2 && parts[0] == "Data" && parts[1] == "GetConfig")
                    file = Path.Combine(root, context.Request.QueryString["appname"] ?? "", "config.json");
                else if (parts.Length == 3 && parts[0] == "a")
                    file = Path.Combine(root, parts[1], "index.html");
                else
                    file = Path.Combine(root, Path.Combine(parts));
                var response = context.Response;
                if (File.Exists(file))
                {
                    response.ContentType = ContentTypes.TryGetValue(Path.GetExtension(file), out var type) ? type : "application/octet-stream";
                    var bytes = File.ReadAllBytes(file);
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
                else
                {
                    response.StatusCode = 404;
                }
                response.Close();
                Console.WriteLine(context.Request.HttpMethod + " " + context.Request.RawUrl + " " + response.StatusCode);
            }
        }
    }
}
