// Stand-in for the config server: serves the config files of this folder by name on 127.0.0.1,
// with the organisation header that the game's config fetcher checks; also the Crunchy analytics
// server, whose requests it answers and prints.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Runtime.CompilerServices;
using System.Threading;

namespace ConfigService {
  public class ConfigServer {
    static readonly string folder = folderOf();
    static string folderOf([CallerFilePath] string file = null) => Path.GetDirectoryName(file);

    /// <summary>The X-Organization header sent; null sends none.</summary>
    public string organization = "Example Games Studio";
    /// <summary>The Crunchy analytics requests got at /crunchy, as "type([key, value], ...)".</summary>
    public readonly List<string> crunchy = new List<string>();
    HttpListener listener;

    /// <summary>Returns the base URL; a file is fetched by appending its name.</summary>
    public string start(int port) {
      var url = $"http://127.0.0.1:{port}/";
      listener = new HttpListener();
      listener.Prefixes.Add(url);
      listener.Start();
      var l = listener;
      new Thread(() => serve(l)) { IsBackground = true }.Start();
      return url;
    }

    public void stop() => listener.Close();

    void serve(HttpListener l) {
      while (l.IsListening) {
        HttpListenerContext ctx;
        try { ctx = l.GetContext(); }
        catch (Exception) { return; }
        var file = Path.Combine(folder, Path.GetFileName(ctx.Request.Url.AbsolutePath));
        var response = ctx.Response;
        if (organization != null) response.AddHeader("X-Organization", organization);
        if (ctx.Request.Url.AbsolutePath == "/crunchy") {
          var q = ctx.Request.QueryString;
          var request = $"{q["type"]}({string.Join(", ", q.AllKeys.Where(k => k != "type").Select(k => $"[{k}, {q[k]}]"))})";
          lock (crunchy) crunchy.Add(request);
          Console.WriteLine($"Crunchy request: {request}");
        }
        else if (file.EndsWith(".json") && File.Exists(file)) {
          var bytes = File.ReadAllBytes(file);
          response.ContentType = "application/json";
          response.OutputStream.Write(bytes, 0, bytes.Length);
        }
        else response.StatusCode = 404;
        response.Close();
      }
    }
  }
}
