/*
 * Provides a base for gRPC clients. The constructor creates a channel from the given URL and
 * builds the typed client over that channel, bound to the URL's host. It also prepares two retry
 * policies. Subclasses issue unary calls through WithRetryForever or WithRetryTimes, attach
 * Metadata from the lazily resolved provider, and take deadlines from GetDeadline. Both policies
 * retry only RpcExceptions, direct or inner, whose status is Internal, Unavailable or Unknown; any
 * other failure reaches the caller unchanged.
 */
using System;
using System.Linq;
using System.Threading.Tasks;
using Polly;
using Polly.Retry;
using DeepL.Models.Account;
using DeepL.Rpc.Channel;
using Grpc.Core;
using DeepL.Utilities;
using DeepL.Utilities.Logging;
using DeepL.Utilities.Url;

namespace DeepL.Rpc;

public abstract class GrpcClientBase<T> : IDisposable where T : ClientBase<T>
{
    /// <summary>
    /// Only these statuses count as transient; a NotFound or DeadlineExceeded error, for example,
    /// is never retried.
    /// </summary>
    private static readonly StatusCode[] defaultRetryStatusCodes =
    {
        StatusCode.Internal,
        StatusCode.Unavailable,
        StatusCode.Unknown
    };

    /// <summary>
    /// Caps the growing wait of the forever policy; the cap is reached at attempt 60, since 10,000
    /// × 60 = 600,000 ms.
    /// </summary>
    private const int defaultMaxRetryDelayMillis = 600_000;
    private const int defaultRetryDelayMillis = 10_000;
    /// <summary>
    /// Retry count for the immediate policy, so one call makes at most six attempts in total.
    /// </summary>
    private const int maxRetries = 5;

    private readonly Lazy<IMetadataProvider> metadataProvider;
    private readonly AsyncRetryPolicy retryTimesPolicy;
    private readonly AsyncRetryPolicy retryForeverPolicy;

    protected T Client { get; }
    protected ChannelBase Channel { get; }
    protected IDateTimeSource DateTimeSource { get; }
    /// <summary>
    /// The provider is resolved on the first read of this property, not at construction.
    /// </summary>
    protected Metadata Metadata => metadataProvider.Value.Metadata;

    /// <summary>
    /// Read on every GetDeadline call, so a change applies only to calls started afterwards.
    /// </summary>
    public TimeSpan Timeout { get; set; } = TimeSpan.FromMinutes(3);

    protected GrpcClientBase(
        Func<ChannelBase, T> tFactory,
        IUrl url,
        IDateTimeSource dateTimeSource,
        Lazy<IMetadataProvider> metadataProvider,
        IChannelFactory channelFactory,
        IGrpcProxyInitializer proxyInitializer,
        IGrpcLogger grpcLogger,
        ILogger logger)
    {
        DateTimeSource = dateTimeSource;
        this.metadataProvider = metadataProvider;

        logger.Info("Using GRPC address for {Name}: {Address}", GetType().Name, url.FullPathWithQuery);

        Channel = channelFactory.CreateChannel(url);
        Client = tFactory.Invoke(Channel).WithHost(url.Host);

        // The wait grows linearly with the attempt number: attempt 1 waits 10 s, attempt 3 waits
        // 30 s, and from attempt 60 on every wait is 600 s. There is no attempt limit, so a call
        // that keeps failing with a listed status never completes.
        retryForeverPolicy = Policy.Handle<RpcException>(ex => defaultRetryStatusCodes.Contains(ex.StatusCode))
            .OrInner<RpcException>(ex => defaultRetryStatusCodes.Contains(ex.StatusCode))
            .WaitAndRetryForeverAsync(
                retryAttempt => TimeSpan.FromMilliseconds(Math.Min(defaultRetryDelayMillis * retryAttempt, defaultMaxRetryDelayMillis)),
                (exception, timespan) =>
                {
                    logger.Info("gRPC call failed. Waiting {Time} ms. Exception: {Exception}", timespan.TotalMilliseconds,
                        exception);
                });
        retryTimesPolicy = Policy.Handle<RpcException>(ex => defaultRetryStatusCodes.Contains(ex.StatusCode))
            .OrInner<RpcException>(ex => defaultRetryStatusCodes.Contains(ex.StatusCode))
            .RetryAsync(maxRetries, (exception, tryCount) =>
            {
                logger.Info("gRPC call failed. Retrying immediately (Try {TryCount}). Exception: {Exception}", tryCount,
                    exception);
            });
    }

    /// <summary>
    /// Absolute UTC deadline; for example, UtcNow 12:00:00 with the default Timeout gives 12:03:00.
    /// </summary>
    protected DateTime GetDeadline() => DateTimeSource.UtcNow.Add(Timeout);

    /// <summary>
    /// The delegate is invoked anew on each attempt, so every retry issues a fresh call rather than
    /// awaiting the failed one again.
    /// </summary>
    protected Task<T2> WithRetryForever<T2>(Func<AsyncUnaryCall<T2>> grpcAction) =>
        retryForeverPolicy.ExecuteAsync(async () => await grpcAction());

    protected Task<T2> WithRetryTimes<T2>(Func<AsyncUnaryCall<T2>> grpcAction) =>
        retryTimesPolicy.ExecuteAsync(async () => await grpcAction());

    public virtual void Dispose()
    {
        Channel.ShutdownAsync();
    }
}
