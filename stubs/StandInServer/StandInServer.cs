// Stand-in for the update server and the diagnosis server (stubs/ folder: not the real servers).
// One HttpListener on one port; it also takes requests that arrive as a proxy gets them
// (absolute URL in the request line), so programs whose proxy setting points here reach it.
using System;
using System.IO;
using System.Net;
using System.Text;
using System.Threading;
using System.Threading.Tasks;

namespace StandInServer
{
    public partial class StandInServer : IDisposable
    {
        private readonly HttpListener listener = new HttpListener();

        /// <summary>The folder that holds the data files (catalog, files to download, supported drivers, uploads).</summary>
        public string DataFolder { get; }

        public StandInServer(int port, string dataFolder)
        {
            DataFolder = dataFolder;
            listener.Prefixes.Add($"http://*:{port}/");
        }

        public static void Main(string[] args)
        {
            var folder = args.Length > 1 ? args[1] : Path.Combine(AppDomain.CurrentDomain.BaseDirectory, "data");
            using (var server = new StandInServer(int.Parse(args[0]), folder))
            {
                server.Start();
                Console.WriteLine($"Stand-in server on port {args[0]}, data in {folder}. Ctrl+C ends it.");
                Thread.Sleep(Timeout.Infinite);
            }
        }

        public void Start()
        {
            listener.Start();
            Task.Run(async () =>
            {
                while (listener.IsListening)
                {
                    HttpListenerContext context;
                    try { context = await listener.GetContextAsync(); }
                    catch (Exception) { return; }
                    _ = Task.Run(() => Handle(context));
                }
            });
        }

        private void Handle(HttpListenerContext context)
        {
            try
            {
                Console.WriteLine($"{context.Request.HttpMethod} {context.Request.Url}");
                if (!HandleUpdateServer(context) && !HandleDiagnosisServer(context))
                    Reply(context, 404, "not found");
            }
            catch (Exception e)
            {
                Console.WriteLine(e);
                Reply(context, 500, e.Message);
            }
        }

        private static string ReadBody(HttpListenerContext context)
        {
            using (var reader = new StreamReader(context.Request.InputStream, Encoding.UTF8))
                return reader.ReadToEnd();
        }

        private static void Reply(HttpListenerContext context, int status, string text, string contentType = "text/plain")
        {
            Reply(context, status, Encoding.UTF8.GetBytes(text), contentType + "; charset=utf-8");
        }

        private static void Reply(HttpListenerContext context, int status, byte[] body, string contentType)
        {
            context.Response.StatusCode = status;
            context.Response.ContentType = contentType;
            context.Response.ContentLength64 = body.Length;
            context.Response.OutputStream.Write(body, 0, body.Length);
            context.Response.Close();
        }

        public void Dispose()
        {
            listener.Close();
        }
    }
}
