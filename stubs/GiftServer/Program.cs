// Stand-in for the app's gift-code and banner server (Global.getgifturl / Global.getbannerurl).
using System;
using System.Collections.Generic;
using System.IO;
using System.Net;
using System.Security.Cryptography;
using System.Text;

static class Program
{
    const string Alphabet = "ABCDEFGHIJKLMNOPQRSTUVWXYZ0123456789";

    static void Main()
    {
        string url = Environment.GetEnvironmentVariable("GIFT_SERVER_URL");
        if (string.IsNullOrEmpty(url)) url = "http://127.0.0.1:8186/";
        string dataDir = Environment.GetEnvironmentVariable("GIFT_SERVER_DATA");
        if (string.IsNullOrEmpty(dataDir)) dataDir = Path.Combine(Directory.GetCurrentDirectory(), "gift-server-data");
        Directory.CreateDirectory(dataDir);
        string codesPath = Path.Combine(dataDir, "codes.txt");
        string bannerPath = Path.Combine(dataDir, "moguli.xml");

        var codes = new Dictionary<string, string>();
        if (File.Exists(codesPath))
            foreach (string line in File.ReadAllLines(codesPath))
            {
                int eq = line.IndexOf('=');
                if (eq > 0) codes[line.Substring(0, eq)] = line.Substring(eq + 1);
            }

        var listener = new HttpListener();
        listener.Prefixes.Add(url);
        listener.Start();
        Console.WriteLine("Gift server listening on " + url + " (data: " + dataDir + ")");

        while (true)
        {
            HttpListenerContext ctx = listener.GetContext();
            HttpListenerRequest req = ctx.Request;
            string path = req.Url.AbsolutePath;
            int status = 200;
            string type = "text/plain";
            string body;
            if (req.HttpMethod == "GET" && path == "/choco/main.php")
            {
                string udid = req.QueryString["udid"];
                if (string.IsNullOrEmpty(udid))
                {
                    status = 400;
                    body = "missing udid";
                }
                else
                {
                    if (!codes.TryGetValue(udid, out body))
                    {
                        do body = RandomNumberGenerator.GetString(Alphabet, 7);
                        while (codes.ContainsValue(body));
                        codes[udid] = body;
                        File.AppendAllText(codesPath, udid + "=" + body + "\n");
                    }
                }
            }
            else if (req.HttpMethod == "GET" && path == "/moguli.xml")
            {
                if (!File.Exists(bannerPath)) File.WriteAllText(bannerPath, "<ver>1</ver>\n");
                body = File.ReadAllText(bannerPath);
                type = "text/xml";
            }
            else
            {
                status = 404;
                body = "not found";
            }

            byte[] bytes = Encoding.UTF8.GetBytes(body);
            ctx.Response.StatusCode = status;
            ctx.Response.ContentType = type + "; charset=utf-8";
            ctx.Response.ContentLength64 = bytes.Length;
            try { ctx.Response.OutputStream.Write(bytes, 0, bytes.Length); ctx.Response.Close(); }
            catch (HttpListenerException) { } // client went away; keep serving
            Console.WriteLine(req.HttpMethod + " " + path + " " + status);
        }
    }
}
