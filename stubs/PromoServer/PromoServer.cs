// Replacement for the promo web service (the hosts promo.example and apps.example in the game's code):
// an HTTP server on this machine. GET /service/app_link/million_freegames_splash/{id} gives the
// catalogue's approved apps but the asking one as {"data":[...]}; POST /service/Gstore/million_freegames
// records app_id and device_token; GET /icons/{file} serves the catalogue's icons.
// Usage: dotnet run --project stubs/PromoServer [-- http://127.0.0.1:5080/ [catalogue.json]]
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Text.Json;
using System.Threading;

public static class PromoServer
{
    public static readonly List<string> tokens = new List<string>();

    public static void Main(string[] args)
    {
        string prefix = args.Length > 0 ? args[0] : "http://127.0.0.1:5080/";
        Start(prefix, args.Length > 1 ? args[1] : Path.Combine(AppContext.BaseDirectory, "catalogue.json"));
        Console.WriteLine("Promo server listening on " + prefix);
        Thread.Sleep(Timeout.Infinite);
    }

    public static HttpListener Start(string prefix, string catalogue)
    {
        var listener = new HttpListener();
        listener.Prefixes.Add(prefix);
        listener.Start();
        new Thread(() =>
        {
            while (listener.IsListening)
            {
                try { Serve(listener.GetContext(), catalogue); }
                catch (Exception e) when (e is HttpListenerException || e is ObjectDisposedException) { return; }
            }
        }) { IsBackground = true }.Start();
        return listener;
    }

    static void Serve(HttpListenerContext context, string catalogue)
    {
        const string apps = "/service/app_link/million_freegames_splash/";
        HttpListenerRequest request = context.Request;
        string path = request.Url.AbsolutePath;
        string icon = Path.Combine(Path.GetDirectoryName(Path.GetFullPath(catalogue)), "icons", Path.GetFileName(path));
        byte[] body;
        if (request.HttpMethod == "GET" && path.StartsWith(apps))
        {
            var all = JsonSerializer.Deserialize<List<Dictionary<string, string>>>(File.ReadAllText(catalogue));
            var data = all.Where(a => a["app_id"] != path.Substring(apps.Length) && a["is_approve"] == "1");
            body = JsonSerializer.SerializeToUtf8Bytes(new { data });
        }
        else if (request.HttpMethod == "POST" && path == "/service/Gstore/million_freegames")
        {
            string form = new StreamReader(request.InputStream).ReadToEnd();
            var fields = form.Split('&').Select(f => f.Split('=')).ToDictionary(f => f[0], f => Uri.UnescapeDataString(f[1].Replace('+', ' ')));
            string token = fields["app_id"] + " " + fields["device_token"];
            lock (tokens) tokens.Add(token);
            Console.WriteLine("Token recorded: " + token);
            body = JsonSerializer.SerializeToUtf8Bytes(new { status = "success" });
        }
        else if (request.HttpMethod == "GET" && path.StartsWith("/icons/") && File.Exists(icon))
        {
            context.Response.ContentType = "image/png";
            body = File.ReadAllBytes(icon);
        }
        else
        {
            context.Response.StatusCode = 404;
            body = new byte[0];
        }
        context.Response.OutputStream.Write(body);
        context.Response.Close();
    }
}
