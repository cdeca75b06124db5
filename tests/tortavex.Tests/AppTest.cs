/*
 * Gives every test class a fresh setup: a loopback HTTP server that answers from a Pages
 * dictionary and logs each request, a new temporary cache folder, console output captured into
 * Screen, and a new MainApp. Start points the app at that server, or at an AppUrl instead,
 * launches TilesActivity and waits until the window is touchable and the looper idle. Test
 * parallelization is turned off for the assembly because these settings are statics that each
 * test's constructor rewrites. Dispose closes the server and deletes the cache folder.
 */
using System;
using System.Collections.Concurrent;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Android.App;
using Android.Content;
using Android.OS;
using Android.Runtime;
using Android.Views;
using Android.Webkit;
using Xunit;

[assembly: CollectionBehavior(DisableTestParallelization = true)]

namespace com.tortavex.Tests
{
    internal sealed class TestHost : IDisposable
    {
        private readonly HttpListener _listener = new HttpListener();

        public TestHost()
        {
            // Binding port 0 makes the OS choose a free loopback port; the probe is stopped again
            // so the HttpListener can take that port.
            var probe = new TcpListener(IPAddress.Loopback, 0);
            probe.Start();
            Address = "127.0.0.1:" + ((IPEndPoint)probe.LocalEndpoint).Port;
            probe.Stop();
            _listener.Prefixes.Add("http://" + Address + "/");
            _listener.Start();
            // Serve is started on the thread pool and not awaited, so the constructor returns
            // while requests are handled in the background.
            Task.Run(Serve);
        }

        public string Address { get; }

        public ConcurrentDictionary<string, (string Type, string Body)> Pages { get; } = new ConcurrentDictionary<string, (string Type, string Body)>();

        /// <summary>
        /// RawUrl keeps the query string, so tests can assert the exact request, such as
        /// /Data/GetConfig?appname=anegdotvzroc&amp;aid=&lt;aid&gt;.
        /// </summary>
        public ConcurrentQueue<(string Url, string UserAgent)> Requests { get; } = new ConcurrentQueue<(string Url, string UserAgent)>();

        private async Task Serve()
        {
            while (_listener.IsListening)
            {
                HttpListenerContext context;
                try
                {
                    context = await _listener.GetContextAsync();
                }
                catch (Exception)
                {
                    // Closing the listener in Dispose makes the pending GetContextAsync throw;
                    // returning here is how the serve loop ends.
                    return;
                }
                Requests.Enqueue((context.Request.RawUrl, context.Request.UserAgent));
                using (var response = context.Response)
                {
                    // Pages are matched on the path alone: a request for
                    // /Data/GetConfig?appname=x&aid=1 looks up /Data/GetConfig, and a path not in
                    // Pages gets 404.
                    if (!Pages.TryGetValue(context.Request.Url.AbsolutePath, out var page))
                    {
                        response.StatusCode = 404;
                        // The continue still leaves the using block, so the response is disposed
                        // and the 404 is sent with no body.
                        continue;
                    }
                    response.ContentType = page.Type;
                    var bytes = Encoding.UTF8.GetBytes(page.Body);
                    response.OutputStream.Write(bytes, 0, bytes.Length);
                }
            }
        }

        public void Dispose()
        {
            _listener.Close();
        }
    }

    public abstract class AppTest : IDisposable
    {
        /// <summary>
        /// What the host answers for GetConfig: one permanent entry keep, ad unit unit-1 and the
        /// banner at the bottom; tests compare saved and intercepted config against this exact
        /// string.
        /// </summary>
        protected const string Config = "{\"permanentContent\":[\"keep\"],\"adId\":\"unit-1\",\"adBottom\":true}";
        /// <summary>
        /// Read once when the class is first used, so each test's constructor can undo an earlier
        /// test's change to the static PermanentContent.
        /// </summary>
        private static readonly string[] DefaultPermanentContent = TilesActivity.PermanentContent;
        private readonly StringWriter _screen = new StringWriter();
        internal readonly TestHost Host = new TestHost();

        protected AppTest()
        {
            // A new folder per test keeps cached pages and config from one test out of the next.
            Context.CacheFolder = Path.Combine(Path.GetTempPath(), Guid.NewGuid().ToString("N"));
            TilesActivity.PermanentContent = DefaultPermanentContent;
            // Console output is captured for Screen; the synchronized wrapper lets writes from
            // different threads share the StringWriter.
            Console.SetOut(TextWriter.Synchronized(_screen));
            new MainApp(IntPtr.Zero, JniHandleOwnership.DoNotTransfer);
            Host.Pages["/Data/GetConfig"] = ("application/json", Config);
            Host.Pages[AppPagePath] = ("text/html; charset=utf-8", "<html><body>Jokes</body></html>");
        }

        /// <summary>
        /// The device id the app sends; the launch tests expect 16 lowercase hex digits.
        /// </summary>
        protected static string Aid => TilesActivity.GetAid(Application.Context);

        protected static string AppPagePath => "/a/anegdotvzroc/" + Aid;

        protected string AppPageUrl => "http://" + Host.Address + AppPagePath;

        protected string Screen => _screen.ToString();

        protected static string CachePath(string name) => Path.Combine(Context.CacheFolder, name);

        internal TilesActivity Start(string appUrl = "", Intent intent = null)
        {
            // An empty appUrl sends the app to this server through AppHost; a non-empty one clears
            // AppHost so that only AppUrl is used.
            MainApp.AppHost = appUrl == "" ? Host.Address : "";
            MainApp.AppName = "anegdotvzroc";
            MainApp.AppUrl = appUrl;
            var activity = new TilesActivity();
            activity.Launch(intent ?? new Intent());
            // Launch returns before loading finishes; polling until NotTouchable is cleared, then
            // waiting for the looper to go idle, lets assertions see the settled screen.
            while (activity.Window.Flags.HasFlag(WindowManagerFlags.NotTouchable))
                Thread.Sleep(20);
            Looper.WaitForIdle();
            return activity;
        }

        internal static View[] Children(TilesActivity activity, int id)
        {
            var group = activity.FindViewById<ViewGroup>(id);
            // Direct children only, in layout order.
            return Enumerable.Range(0, group.ChildCount).Select(group.GetChildAt).ToArray();
        }

        internal static WebView WebViewOf(TilesActivity activity)
        {
            // Single throws when the container holds no WebView or more than one.
            return Children(activity, Resource.Id.webviewCont).OfType<WebView>().Single();
        }

        internal static string Read(WebResourceResponse response)
        {
            // The reader disposes the Data stream when done, so a response can be read only once.
            using (var reader = new StreamReader(response.Data))
                return reader.ReadToEnd();
        }

        public void Dispose()
        {
            // The server is closed before the folder is deleted; the folder exists only if the
            // test or the app wrote into it.
            Host.Dispose();
            if (Directory.Exists(Context.CacheFolder))
                Directory.Delete(Context.CacheFolder, true);
        }
    }
}
