/*
 * A minimal gRPC client for EchoServer.Method: Call starts a unary call with the request and
 * options through CallInvoker, and NewInstance lets ClientBase clone it with a new configuration.
 */
using Grpc.Core;

namespace LogicTests;

/// <summary>
/// What generated code would give for <see cref="EchoServer.Method"/>.
/// </summary>
internal sealed class EchoClient : ClientBase<EchoClient>
{
    public EchoClient(ChannelBase channel) : base(channel) { }

    private EchoClient(ClientBaseConfiguration configuration) : base(configuration) { }

    public AsyncUnaryCall<string> Call(string request, CallOptions options) =>
        CallInvoker.AsyncUnaryCall(EchoServer.Method, null, options, request);

    protected override EchoClient NewInstance(ClientBaseConfiguration configuration) => new(configuration);
}
