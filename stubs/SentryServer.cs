// Stand-in for a Sentry server, for the tests: takes one envelope that the Sentry SDK posts.
using System.IO;
using System.IO.Compression;
using System.Net;

namespace Sentry.Serilog;

public sealed class SentryServer
{
    private readonly HttpListener listener = new HttpListener();

    public SentryServer(int port)
    {
        listener.Prefixes.Add($"http://127.0.0.1:{port}/api/");
        listener.Start();
    }

    public string ReceiveEnvelope()
    {
        var context = listener.GetContext();
        var body = new GZipStream(context.Request.InputStream, CompressionMode.Decompress);
        var envelope = new StreamReader(body).ReadToEnd();
        context.Response.Close();
        listener.Close();
        return envelope;
    }
}
