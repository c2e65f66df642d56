// Stand-in for the SDK's backend, a game's server: it is not rebuilt here. This plain stand-in listens on
// 127.0.0.1 only and answers each request with the status and body that the routes JSON file gives for
// "METHOD /path" (the path without its query), reading the file anew for each request; a route it does not
// have answers 404. A route's body that is a JSON string is sent as that raw text.
using System.Net;
using System.Text;
using System.Text.Json;

namespace DRAVETIA.Server;

/// <summary>
/// Answers HTTP requests from a routes file and keeps what it received.
/// </summary>
public sealed class RouteServer : IDisposable
{
    /// <summary>
    /// A request as received: method, path and query, x-fr-authorizer header and body.
    /// </summary>
    public sealed record Request(string Method, string PathAndQuery, string Authorizer, string Body);

    private readonly HttpListener listener = new();
    private readonly string routesPath;
    private readonly List<Request> requests = new();

    /// <summary>
    /// Starts listening on 127.0.0.1:port with the routes of the given file.
    /// </summary>
    public RouteServer(int port, string routesPath)
    {
        this.routesPath = routesPath;
        listener.Prefixes.Add($"http://127.0.0.1:{port}/");
        listener.Start();
        _ = Task.Run(Serve);
    }

    /// <summary>
    /// The requests received so far, in order.
    /// </summary>
    public IReadOnlyList<Request> Requests
    {
        get { lock (requests) return requests.ToList(); }
    }

    private async Task Serve()
    {
        while (listener.IsListening)
        {
            HttpListenerContext context;
            try
            {
                context = await listener.GetContextAsync();
            }
            catch (Exception) when (!listener.IsListening)
            {
                return;
            }
            Answer(context);
        }
    }

    private void Answer(HttpListenerContext context)
    {
        var request = context.Request;
        using var reader = new StreamReader(request.InputStream, Encoding.UTF8);
        var received = new Request(request.HttpMethod, request.RawUrl, request.Headers["x-fr-authorizer"], reader.ReadToEnd());
        lock (requests) requests.Add(received);
        Console.WriteLine($"server: {received.Method} {received.PathAndQuery} x-fr-authorizer={received.Authorizer} {received.Body}");

        var (status, body) = Route(request.HttpMethod + " " + request.Url.AbsolutePath);
        var bytes = Encoding.UTF8.GetBytes(body);
        context.Response.StatusCode = status;
        context.Response.ContentType = "application/json";
        context.Response.OutputStream.Write(bytes);
        context.Response.Close();
    }

    private (int, string) Route(string key)
    {
        using var routes = JsonDocument.Parse(File.ReadAllText(routesPath));
        if (!routes.RootElement.TryGetProperty(key, out var route))
        {
            return (404, "{\"error\":\"no route for " + key + "\"}");
        }
        var status = route.GetProperty("status").GetInt32();
        if (!route.TryGetProperty("body", out var body))
        {
            return (status, "");
        }
        return (status, body.ValueKind == JsonValueKind.String ? body.GetString() : body.GetRawText());
    }

    /// <summary>
    /// Stops listening.
    /// </summary>
    public void Dispose()
    {
        listener.Close();
    }
}
