/*
 * Exercises GrpcClientBase through EchoGrpcClient. One real call to EchoServer, failing once with
 * Unavailable, checks the host, deadline, metadata and channel shutdown on Dispose. Other tests
 * use calls that throw or return at once, counting attempts and waits to pin down both retry
 * policies. Polly's SystemClock.SleepAsync is swapped out so waits are recorded without sleeping.
 */
using DeepL.Rpc;
using DeepL.Utilities;
using DeepL.Utilities.Logging;
using DeepL.Utilities.Url;
using Grpc.Core;
using NSubstitute;
using Polly.Utilities;
using Xunit;

namespace LogicTests;

public class GrpcClientBaseTests
{
    private readonly ILogger logger = Substitute.For<ILogger>();
    private readonly IDateTimeSource clock = Substitute.For<IDateTimeSource>();

    /// <summary>
    /// Builds an IUrl with NSubstitute; the separate host lets tests tell the dialled address from
    /// the host the server reports.
    /// </summary>
    internal static IUrl Url(string fullPathWithQuery, string host = "echo.test", bool isCertificateFromStoreRequired = false)
    {
        var url = Substitute.For<IUrl>();
        url.FullPathWithQuery.Returns(fullPathWithQuery);
        url.Host.Returns(host);
        url.IsCertificateFromStoreRequired.Returns(isCertificateFromStoreRequired);
        return url;
    }

    /// <summary>
    /// An already-completed successful call with the given response, used to end a retry loop.
    /// </summary>
    private static AsyncUnaryCall<string> Reply(string response) =>
        new(Task.FromResult(response), Task.FromResult(new Metadata()), () => Status.DefaultSuccess, () => new Metadata(), () => { });

    [Fact]
    public async Task CallReachesTheUrlHostWithMetadataAndDeadline_RetryingWhenUnavailable()
    {
        // The first call throws Unavailable, so the reply only comes after one retry; later calls
        // return the host, the deadline ticks and all request headers, joined by |.
        using var server = new EchoServer((context, call) => call == 1
            ? throw new RpcException(new Status(StatusCode.Unavailable, "not yet"))
            : $"{context.Host}|{context.Deadline.Ticks}|{string.Join(",", context.RequestHeaders.Select(e => e.Key + "=" + e.Value))}");
        var now = DateTime.UtcNow;
        clock.UtcNow.Returns(now);
        var metadata = MetadataProviderTests.Create(new LoginFacadeFake(LoginFacadeFake.User(true, "tok")));
        var client = new EchoGrpcClient(Url($"http://127.0.0.1:{server.Port}/echo?q=1"), clock, metadata, logger)
        {
            Timeout = TimeSpan.FromMinutes(1)
        };

        var reply = (await client.Call("hi")).Split('|');

        Assert.Equal("echo.test", reply[0]);
        // A one-minute Timeout against the fixed UtcNow gives a deadline expected between 55 and
        // 65 seconds after now.
        Assert.InRange(new DateTime(long.Parse(reply[1])), now.AddSeconds(55), now.AddSeconds(65));
        Assert.Contains($"client-id={MetadataProviderTests.ClientId}", reply[2]);
        Assert.Contains("session-id=tok", reply[2]);
        client.Dispose();
        Assert.True(((Grpc.Core.Channel)client.Channel).ShutdownToken.IsCancellationRequested);
    }

    [Theory]
    [InlineData(StatusCode.Internal, false)]
    [InlineData(StatusCode.Unavailable, false)]
    [InlineData(StatusCode.Unknown, false)]
    [InlineData(StatusCode.Unavailable, true)]
    public async Task RetryTimesRetriesInternalUnavailableAndUnknownFiveTimes(StatusCode statusCode, bool asInner)
    {
        var client = new EchoGrpcClient(Url("http://127.0.0.1:1"), clock, Substitute.For<IMetadataProvider>(), logger);
        var attempts = 0;
        var error = new RpcException(new Status(statusCode, "failed"));

        await Assert.ThrowsAnyAsync<Exception>(() => client.Times<string>(() =>
        {
            attempts++;
            throw asInner ? new InvalidOperationException("wrapped", error) : error;
        }));

        // Six attempts are the first try plus five retries; an RpcException wrapped as an inner
        // exception counts the same as a bare one.
        Assert.Equal(6, attempts);
    }

    [Fact]
    public async Task OtherStatusCodesFailAtOnce()
    {
        var client = new EchoGrpcClient(Url("http://127.0.0.1:1"), clock, Substitute.For<IMetadataProvider>(), logger);
        var attempts = 0;
        AsyncUnaryCall<string> Fail()
        {
            attempts++;
            throw new RpcException(new Status(StatusCode.DeadlineExceeded, "late"));
        }

        await Assert.ThrowsAsync<RpcException>(() => client.Times(Fail));
        await Assert.ThrowsAsync<RpcException>(() => client.Forever(Fail));

        // Neither policy retries DeadlineExceeded, so each makes one attempt, two in total.
        Assert.Equal(2, attempts);
    }

    [Fact]
    public async Task RetryForeverWaitsTenSecondsMoreEachAttemptUpToTenMinutes_WithNoLimit()
    {
        var client = new EchoGrpcClient(Url("http://127.0.0.1:1"), clock, Substitute.For<IMetadataProvider>(), logger);
        var waits = new List<TimeSpan>();
        var sleep = SystemClock.SleepAsync;
        // The hook records each wait and returns at once, so 61 waits cost no real time; finally
        // restores the original for other tests.
        SystemClock.SleepAsync = (wait, _) =>
        {
            waits.Add(wait);
            return Task.CompletedTask;
        };
        try
        {
            // The action fails while fewer than 61 waits are recorded, so the 62nd attempt
            // succeeds.
            Assert.Equal("done", await client.Forever(() => waits.Count < 61
                ? throw new RpcException(new Status(StatusCode.Unavailable, "down"))
                : Reply("done")));
        }
        finally
        {
            SystemClock.SleepAsync = sleep;
        }

        // Waits grow by 10 s per attempt (10, 20, 30 … 590 at index 58) and stay at 600 from index
        // 59 on, as index 60 shows.
        Assert.Equal(TimeSpan.FromSeconds(10), waits[0]);
        Assert.Equal(TimeSpan.FromSeconds(30), waits[2]);
        Assert.Equal(TimeSpan.FromSeconds(590), waits[58]);
        Assert.Equal(TimeSpan.FromSeconds(600), waits[60]);
    }
}
