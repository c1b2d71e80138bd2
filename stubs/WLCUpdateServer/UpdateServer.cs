// Stand-in for the update server that WLCPatcher asks (setting UPDATESERVER under
// HKEY_LOCAL_MACHINE\Software\ALLATEC\WLC), which these machines can't reach. It serves one folder
// over HTTP: <folder>/manifest.json holds {"required":{"version":..,"file":..},"recomended":{..}}
// with each "file" named relative to the folder; the manifest is answered with those names made
// into this server's own addresses, and every other path is answered with that file of the folder.
// Start: mono WLCUpdateServer.exe <folder> [prefix, default http://127.0.0.1:8090/]
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Text;
using System.Web.Script.Serialization;

namespace WLCStubs
{
    public class UpdateServer
    {
        private readonly HttpListener listener = new HttpListener();
        private readonly string folder;

        public UpdateServer(string folder, string prefix)
        {
            this.folder = folder;
            listener.Prefixes.Add(prefix);
        }

        public void Start()
        {
            listener.Start();
            listener.BeginGetContext(Answer, null);
        }

        public void Stop()
        {
            listener.Close();
        }

        private void Answer(IAsyncResult result)
        {
            HttpListenerContext context;
            try { context = listener.EndGetContext(result); }
            catch (Exception) { return; }
            listener.BeginGetContext(Answer, null);

            var response = context.Response;
            string name = Uri.UnescapeDataString(context.Request.Url.AbsolutePath).TrimStart('/');
            string file = Path.GetFullPath(Path.Combine(folder, name));
            byte[] body = null;
            if (file.StartsWith(Path.GetFullPath(folder)) && File.Exists(file))
            {
                body = File.ReadAllBytes(file);
                if (name == "manifest.json")
                {
                    var serializer = new JavaScriptSerializer();
                    var manifest = serializer.Deserialize<Dictionary<string, Dictionary<string, string>>>(Encoding.UTF8.GetString(body));
                    foreach (var bundle in manifest.Values)
                    {
                        bundle["file"] = new Uri(context.Request.Url, bundle["file"]).ToString();
                    }
                    body = Encoding.UTF8.GetBytes(serializer.Serialize(manifest));
                }
            }
            Console.WriteLine("{0} {1} {2}", context.Request.HttpMethod, context.Request.Url.AbsolutePath, body == null ? 404 : 200);
            response.StatusCode = body == null ? 404 : 200;
            if (body != null)
            {
                response.ContentLength64 = body.Length;
                response.OutputStream.Write(body, 0, body.Length);
            }
            response.Close();
        }

        static void Main(string[] args)
        {
            string prefix = args.Length > 1 ? args[1] : "http://127.0.0.1:8090/";
            new UpdateServer(args[0], prefix).Start();
            Console.WriteLine("Update server on {0}, folder {1}", prefix, args[0]);
            System.Threading.Thread.Sleep(System.Threading.Timeout.Infinite);
        }
    }
}
