/*
 * Stand-in for the ad server, not the real one: an HTTP server on http://*:PORT/ that answers
 * the ad module's four requests from ads.json (each package's ads and its daily show limits)
 * and from the shows it has recorded in memory. Each request is logged. Requests for
 * http://ads.example reach it through http_proxy=http://127.0.0.1:PORT.
 */
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text;
using System.Threading;
using System.Web;
using Newtonsoft.Json.Linq;

namespace AdServer
{
    public class Show
    {
        public string uuid, packagename, adverid, pttype, ggtype;
        public DateTime day;
        public bool closed;
    }

    public class Server
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly JObject packages;

        public readonly List<Show> shows = new List<Show>();

        public Server(int port, string dataFile)
        {
            packages = JObject.Parse(File.ReadAllText(dataFile));
            listener.Prefixes.Add("http://*:" + port + "/");
        }

        public static void Main(string[] args)
        {
            Server server = new Server(int.Parse(args[0]), Path.Combine(AppContext.BaseDirectory, "ads.json"));
            server.Start();
            Console.WriteLine("ad server stand-in on port " + args[0]);
            Thread.Sleep(Timeout.Infinite);
        }

        public void Start()
        {
            listener.Start();
            new Thread(() =>
            {
                while (listener.IsListening)
                {
                    try { Answer(listener.GetContext()); } catch (HttpListenerException) { } catch (ObjectDisposedException) { }
                }
            }) { IsBackground = true }.Start();
        }

        public void Stop() { listener.Close(); }

        private void Answer(HttpListenerContext context)
        {
            var query = HttpUtility.ParseQueryString(context.Request.Url.Query);
            JObject answer;
            lock (shows) { answer = Answer(context.Request.Url.AbsolutePath, query); }
            Console.WriteLine("ad server: GET " + HttpUtility.UrlDecode(context.Request.Url.PathAndQuery) + " -> " + (answer?["code"] ?? 404));
            context.Response.StatusCode = answer == null ? 404 : 200;
            byte[] body = Encoding.UTF8.GetBytes(answer?.ToString() ?? "not found");
            context.Response.ContentType = "application/json; charset=utf-8";
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        private JObject Answer(string path, System.Collections.Specialized.NameValueCollection query)
        {
            JToken package = packages[query["packagename"] ?? ""];
            switch (path)
            {
                case "/rladvert/getenableadvert":
                    return package == null
                        ? Reply(200, "unknown package", new JObject { ["isload"] = false })
                        : Reply(200, "ok", new JObject { ["isload"] = true, ["mlist"] = package["mlist"] });
                case "/rladvert/getcanshowad":
                    int limit = (int?)package?["limits"]?[query["pttype"] ?? ""]?[query["ggtype"] ?? ""] ?? 0;
                    int today = shows.Count(s => s.packagename == query["packagename"] && s.pttype == query["pttype"] && s.ggtype == query["ggtype"] && s.day == DateTime.Today);
                    return Reply(200, "ok", new JObject { ["isshow"] = today < limit });
                case "/rladvert/addadvert":
                    Show show = new Show { uuid = Guid.NewGuid().ToString(), packagename = query["packagename"], adverid = query["adverid"], pttype = query["pttype"], ggtype = query["ggtype"], day = DateTime.Today };
                    shows.Add(show);
                    return Reply(200, "ok", new JObject { ["uuid"] = show.uuid });
                case "/rladvert/closeadvert":
                    Show open = shows.FirstOrDefault(s => s.uuid == query["uuid"] && !s.closed);
                    if (open == null) { return Reply(404, "unknown show", new JObject()); }
                    open.closed = true;
                    return Reply(200, "ok", new JObject());
                default:
                    return null;
            }
        }

        private static JObject Reply(int code, string message, JObject data) =>
            new JObject { ["code"] = code, ["message"] = message, ["data"] = data };
    }
}
