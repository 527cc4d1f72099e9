// A local replacement for the remote service that the library talks to, for the example only.
// It listens on 127.0.0.1 at free ports and answers from what it receives:
// - gRPC: one unary method that fails the first call with Unavailable and then returns the host it
//   was called with and the metadata entries it received;
// - HTTP: any request, proxied ones included, is answered with its request line and headers.
using System;
using System.IO;
using System.Linq;
using System.Net;
using System.Net.Sockets;
using System.Text;
using System.Threading;
using System.Threading.Tasks;
using Grpc.Core;

namespace Example;

internal sealed class StandInService : IDisposable
{
    public static readonly Method<string, string> EchoMethod = new(MethodType.Unary, "standin.StandIn", "Echo",
        Marshallers.StringMarshaller, Marshallers.StringMarshaller);

    private readonly Server grpcServer;
    private readonly TcpListener httpListener = new(IPAddress.Loopback, 0);
    private int grpcCalls;

    public StandInService()
    {
        grpcServer = new Server
        {
            Services =
            {
                ServerServiceDefinition.CreateBuilder()
                    .AddMethod(EchoMethod, (string _, ServerCallContext context) => Task.FromResult(Echo(context)))
                    .Build()
            },
            Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) }
        };
        grpcServer.Start();
        httpListener.Start();
        _ = Task.Run(ServeHttpAsync);
    }

    public int GrpcPort => grpcServer.Ports.Single().BoundPort;

    public int HttpPort => ((IPEndPoint)httpListener.LocalEndpoint).Port;

    private string Echo(ServerCallContext context)
    {
        if (Interlocked.Increment(ref grpcCalls) == 1)
            throw new RpcException(new Status(StatusCode.Unavailable, "the stand-in fails its first call"));

        return string.Join(Environment.NewLine,
            context.RequestHeaders.Select(entry => $"  {entry.Key}: {entry.Value}").Prepend($"  host: {context.Host}"));
    }

    private async Task ServeHttpAsync()
    {
        while (true)
        {
            using var connection = await httpListener.AcceptTcpClientAsync();
            var stream = connection.GetStream();
            var reader = new StreamReader(stream, Encoding.ASCII);
            var received = new StringBuilder();
            for (var line = await reader.ReadLineAsync(); !string.IsNullOrEmpty(line); line = await reader.ReadLineAsync())
                received.AppendLine("  " + line);

            var body = Encoding.UTF8.GetBytes(received.ToString());
            var head = Encoding.ASCII.GetBytes(
                $"HTTP/1.1 200 OK\r\nContent-Type: text/plain\r\nContent-Length: {body.Length}\r\nConnection: close\r\n\r\n");
            await stream.WriteAsync(head);
            await stream.WriteAsync(body);
        }
    }

    public void Dispose()
    {
        httpListener.Stop();
        grpcServer.ShutdownAsync().Wait();
    }
}
