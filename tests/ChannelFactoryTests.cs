/*
 * Checks ChannelFactory.CreateChannel: the channel target comes from the URL's host and port, and
 * an https URL gives a channel whose call against the plaintext EchoServer ends Unavailable,
 * whichever certificate-store flag is set.
 */
using DeepL.Rpc.Channel;
using Grpc.Core;
using Xunit;

namespace LogicTests;

public class ChannelFactoryTests
{
    [Theory]
    [InlineData("http://127.0.0.1:5000/path?q=1", "127.0.0.1:5000")]
    [InlineData("custom://echo.test/path", "echo.test")]
    public void TargetsHostAndPort_OrTheHostAloneWhenTheUrlHasNoPort(string url, string target)
    {
        var channel = new ChannelFactory().CreateChannel(GrpcClientBaseTests.Url(url));

        Assert.Equal(target, channel.Target);
    }

    [Theory]
    [InlineData(false)]
    [InlineData(true)]
    public async Task SchemesEndingInSUseTls(bool isCertificateFromStoreRequired)
    {
        using var server = new EchoServer((_, _) => "plain");
        var channel = new ChannelFactory().CreateChannel(
            GrpcClientBaseTests.Url($"https://127.0.0.1:{server.Port}", isCertificateFromStoreRequired: isCertificateFromStoreRequired));

        // The 20-second deadline stops a hang from blocking the test; the expected status is
        // Unavailable, not DeadlineExceeded.
        var error = await Assert.ThrowsAsync<RpcException>(async () =>
            await new EchoClient(channel).Call("", new CallOptions(deadline: DateTime.UtcNow.AddSeconds(20))));

        Assert.Equal(StatusCode.Unavailable, error.StatusCode);
        await channel.ShutdownAsync();
    }
}
