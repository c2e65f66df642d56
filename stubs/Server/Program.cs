// Stand-in for the SDK's backend: `dotnet run --project stubs/Server -- PORT ROUTES.json` serves the routes
// on 127.0.0.1:PORT until it is stopped.
using DRAVETIA.Server;

using var server = new RouteServer(int.Parse(args[0]), args[1]);
Console.WriteLine($"server: listening on http://127.0.0.1:{args[0]}/ with the routes of {args[1]}");
Thread.Sleep(Timeout.Infinite);
