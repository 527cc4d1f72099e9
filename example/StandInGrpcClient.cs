/*
 * Adapts StandInClient to GrpcClientBase: the base receives a factory that wraps its channel in a
 * StandInClient, and EchoAsync sends each call with the base's Metadata and a GetDeadline deadline
 * inside WithRetryTimes.
 */
using DeepL.Rpc;
using DeepL.Rpc.Channel;
using DeepL.Utilities;
using DeepL.Utilities.Logging;
using DeepL.Utilities.Url;

namespace Example;

internal sealed class StandInGrpcClient(
    IUrl url,
    IDateTimeSource dateTimeSource,
    Lazy<IMetadataProvider> metadataProvider,
    IChannelFactory channelFactory,
    IGrpcProxyInitializer proxyInitializer,
    IGrpcLogger grpcLogger,
    ILogger logger)
    : GrpcClientBase<StandInClient>(channel => new StandInClient(channel), url, dateTimeSource, metadataProvider,
        channelFactory, proxyInitializer, grpcLogger, logger)
{
    public Task<string> EchoAsync(string request) =>
        WithRetryTimes(() => Client.Echo(request, new Grpc.Core.CallOptions(Metadata, GetDeadline())));
}
