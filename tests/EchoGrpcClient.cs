/*
 * A test subclass of GrpcClientBase around EchoClient. It uses a real ChannelFactory, NSubstitute
 * objects for the proxy initializer and the gRPC logger, and a Lazy that returns the given
 * metadata provider. It also makes the base's Channel and both retry wrappers public.
 */
using DeepL.Rpc;
using DeepL.Rpc.Channel;
using DeepL.Utilities;
using DeepL.Utilities.Logging;
using DeepL.Utilities.Url;
using Grpc.Core;
using NSubstitute;

namespace LogicTests;

/// <summary>
/// A client as the app writes one on <see cref="GrpcClientBase{T}"/>, with its protected parts opened.
/// </summary>
internal sealed class EchoGrpcClient : GrpcClientBase<EchoClient>
{
    public EchoGrpcClient(IUrl url, IDateTimeSource dateTimeSource, IMetadataProvider metadataProvider, ILogger logger)
        : base(channel => new EchoClient(channel), url, dateTimeSource, new Lazy<IMetadataProvider>(() => metadataProvider),
            new ChannelFactory(), Substitute.For<IGrpcProxyInitializer>(), Substitute.For<IGrpcLogger>(), logger)
    {
    }

    public new ChannelBase Channel => base.Channel;

    public Task<string> Call(string request) =>
        WithRetryTimes(() => Client.Call(request, new CallOptions(Metadata, GetDeadline())));

    /// <summary>
    /// Times and Forever forward to WithRetryTimes and WithRetryForever, so tests can drive either
    /// retry policy with any call they like.
    /// </summary>
    public Task<T> Times<T>(Func<AsyncUnaryCall<T>> grpcAction) => WithRetryTimes(grpcAction);

    public Task<T> Forever<T>(Func<AsyncUnaryCall<T>> grpcAction) => WithRetryForever(grpcAction);
}
