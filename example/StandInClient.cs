/*
 * A minimal gRPC client for StandInService.EchoMethod: Echo starts a unary call with the given
 * string and options through the base CallInvoker, and NewInstance lets ClientBase build
 * configured copies through the private constructor.
 */
using Grpc.Core;

namespace Example;

/// <summary>
/// The generated-style client of the stand-in's one method.
/// </summary>
internal sealed class StandInClient : ClientBase<StandInClient>
{
    public StandInClient(ChannelBase channel) : base(channel) { }

    private StandInClient(ClientBaseConfiguration configuration) : base(configuration) { }

    public AsyncUnaryCall<string> Echo(string request, CallOptions options) =>
        CallInvoker.AsyncUnaryCall(StandInService.EchoMethod, null, options, request);

    protected override StandInClient NewInstance(ClientBaseConfiguration configuration) => new(configuration);
}
