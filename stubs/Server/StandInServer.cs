// Stand-in for two web servers the plug-in calls and that cannot be had here: the vendor's versions XML (the new-version
// check) and the translation site's form. One small HTTP server on 127.0.0.1 answers both; the plug-in reaches it as its
// proxy (http_proxy for the version check's WebClient, the proxy settings for the translation page). The versions come
// from a data file; a translation is computed from the posted text and language pair with a small glossary, and words
// the glossary does not know stay as they are.
using System;
using System.Collections.Generic;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Text.RegularExpressions;
using System.Threading;
using System.Web;

public sealed class StandInServer : IDisposable
{
  private readonly TcpListener listener;
  private readonly string versionsFile;
  private readonly Dictionary<string, string> glossary = new Dictionary<string, string>(StringComparer.OrdinalIgnoreCase);

  public StandInServer(int port, string versionsFile, string glossaryFile)
  {
    this.versionsFile = versionsFile;
    foreach (string line in File.ReadAllLines(glossaryFile).Where(l => l.Length > 0 && !l.StartsWith("#")))
    {
      string[] parts = line.Split('\t');
      glossary[parts[0] + "|" + parts[1] + "|" + parts[2]] = parts[3];
    }
    listener = new TcpListener(IPAddress.Loopback, port);
    listener.Start();
    new Thread(Accept) { IsBackground = true }.Start();
  }

  public int Port { get { return ((IPEndPoint) listener.LocalEndpoint).Port; } }

  public static int Main(string[] args)
  {
    string folder = AppDomain.CurrentDomain.BaseDirectory;
    int port = args.Length > 0 ? int.Parse(args[0]) : 8799;
    string versions = args.Length > 1 ? args[1] : Path.Combine(folder, "versions.xml");
    using (var server = new StandInServer(port, versions, Path.Combine(folder, "glossary.txt")))
    {
      Console.WriteLine("[server] listening on 127.0.0.1:{0}", server.Port);
      Thread.Sleep(Timeout.Infinite);
    }
    return 0;
  }

  private void Accept()
  {
    try
    {
      while (true)
      {
        TcpClient client = listener.AcceptTcpClient();
        new Thread(() => Serve(client)) { IsBackground = true }.Start();
      }
    }
    catch (SocketException) { }
    catch (ObjectDisposedException) { }
  }

  /// <summary>One request: the request line (a proxy request names the whole URL), the headers, the form body.</summary>
  private void Serve(TcpClient client)
  {
    using (client)
    using (NetworkStream stream = client.GetStream())
    {
      string[] request = ReadLine(stream).Split(' ');
      int length = 0;
      string header;
      while ((header = ReadLine(stream)).Length > 0)
        if (header.StartsWith("Content-Length:", StringComparison.OrdinalIgnoreCase)) length = int.Parse(header.Substring(15).Trim());
      var body = new byte[length];
      for (int read = 0; read < length; ) read += stream.Read(body, read, length - read);

      var url = new Uri(new Uri("http://127.0.0.1/"), request[1]);
      byte[] answer;
      string type;
      int status = 200;
      if (url.AbsolutePath.EndsWith("/versions.xml"))
      {
        answer = File.ReadAllBytes(versionsFile);
        type = "text/xml";
      }
      else if (url.AbsolutePath == "/translate_t")
      {
        string[] pair = (HttpUtility.ParseQueryString(url.Query)["langpair"] ?? "|").Split('|');
        string text = HttpUtility.ParseQueryString(Encoding.UTF8.GetString(body), Encoding.UTF8)["text"] ?? string.Empty;
        answer = Encoding.UTF8.GetBytes("<html><body><form action=\"/translate_t\"></form><div id=result_box dir=\"ltr\">" +
                                        Translate(text, pair[0], pair[1]).Replace("<", "&lt;").Replace(">", "&gt;").Replace("\n", "<br>") + "</div></body></html>");
        type = "text/html; charset=utf-8";
      }
      else
      {
        status = 404;
        answer = Encoding.UTF8.GetBytes("not found");
        type = "text/plain; charset=utf-8";
      }
      Console.WriteLine("[server] {0} {1} -> {2}", request[0], url.PathAndQuery, status);
      byte[] head = Encoding.ASCII.GetBytes(string.Format("HTTP/1.1 {0} {1}\r\nContent-Type: {2}\r\nContent-Length: {3}\r\nConnection: close\r\n\r\n",
        status, status == 200 ? "OK" : "Not Found", type, answer.Length));
      stream.Write(head, 0, head.Length);
      stream.Write(answer, 0, answer.Length);
    }
  }

  /// <summary>Each word the glossary knows for the language pair is translated (keeping a capital first letter); others stay.</summary>
  public string Translate(string text, string source, string target)
  {
    return Regex.Replace(text, @"\p{L}+", match =>
    {
      string translation;
      if (!glossary.TryGetValue(source + "|" + target + "|" + match.Value, out translation)) return match.Value;
      return char.IsUpper(match.Value[0]) ? char.ToUpper(translation[0]) + translation.Substring(1) : translation;
    });
  }

  private static string ReadLine(Stream stream)
  {
    var line = new List<byte>();
    int b;
    while ((b = stream.ReadByte()) >= 0 && b != '\n') if (b != '\r') line.Add((byte) b);
    return Encoding.ASCII.GetString(line.ToArray());
  }

  public void Dispose() { listener.Stop(); }
}
