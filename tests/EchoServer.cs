/*
 * An in-process gRPC server for tests, bound without TLS to a free port on 127.0.0.1. The test's
 * reply function answers each call and receives the call context plus a call count that starts at
 * 1.
 */
using System.Text;
using Grpc.Core;

namespace LogicTests;

/// <summary>
/// An in-process gRPC server on 127.0.0.1 with one unary method whose reply the test decides.
/// </summary>
internal sealed class EchoServer : IDisposable
{
    public static readonly Method<string, string> Method = new(MethodType.Unary, "echo.Echo", "Call",
        Marshallers.StringMarshaller, Marshallers.StringMarshaller);

    private readonly Server server;

    public EchoServer(Func<ServerCallContext, int, string> reply)
    {
        // This counter is shared by every call; Interlocked.Increment gives each call its own
        // number even when calls overlap.
        var calls = 0;
        server = new Server
        {
            Services =
            {
                ServerServiceDefinition.CreateBuilder()
                    .AddMethod(Method, (string _, ServerCallContext context) => Task.FromResult(reply(context, Interlocked.Increment(ref calls))))
                    .Build()
            },
            Ports = { new ServerPort("127.0.0.1", 0, ServerCredentials.Insecure) }
        };
        server.Start();
    }

    /// <summary>
    /// BoundPort is the port the OS actually picked for the port-0 request.
    /// </summary>
    public int Port => server.Ports.Single().BoundPort;

    public void Dispose() => server.ShutdownAsync().Wait();
}
