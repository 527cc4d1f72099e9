/*
 * Checks GrpcProxyInitializer against an InMemoryEnvironment. With applicable settings, it writes
 * the scheme-prefixed proxy string into http_proxy or https_proxy, chosen by ProtocolScheme, and
 * Dispose restores the previous value or its absence. With settings that do not apply, the
 * environment is left alone, and an unknown scheme throws ArgumentException.
 */
using DeepL.Models.OptionsHandling;
using DeepL.Rpc;
using DeepL.Utilities.Logging;
using NSubstitute;
using Xunit;

namespace LogicTests;

public class GrpcProxyInitializerTests
{
    private readonly ILogger logger = Substitute.For<ILogger>();

    private static IUserProxyHandling Proxy(bool applyable, ProxyProtocolScheme scheme)
    {
        var proxy = Substitute.For<IUserProxyHandling>();
        proxy.AreSettingsApplyable().Returns(applyable);
        proxy.ProtocolScheme.Returns(scheme);
        proxy.BuildProxyServerString(true).Returns("http://proxy.test:3128");
        proxy.BuildProxyServerString(false).Returns("proxy.test:3128");
        return proxy;
    }

    [Theory]
    [InlineData(ProxyProtocolScheme.Http, "http_proxy", null)]
    [InlineData(ProxyProtocolScheme.Https, "https_proxy", "http://old.test:1")]
    public void WritesTheProxyToTheSchemesVariable_AndPutsTheOldValueBack(ProxyProtocolScheme scheme, string variable, string? old)
    {
        var environment = new InMemoryEnvironment();
        // Setting null leaves the variable absent, so the Http case starts empty and the Https
        // case starts with a value that must come back.
        environment.SetEnvironmentVariable(variable, old);

        var initializer = new GrpcProxyInitializer(Proxy(true, scheme), environment, logger);

        Assert.Equal("http://proxy.test:3128", Assert.Single(environment, e => e.Key == variable).Value);
        // Only that one variable exists, so no other proxy variable was written.
        Assert.Single(environment);
        initializer.Dispose();
        Assert.Equal(old, environment.GetEnvironmentVariable(variable));
    }

    [Fact]
    public void TouchesNothingWhenTheSettingsDoNotApply()
    {
        var environment = new InMemoryEnvironment { ["http_proxy"] = "http://keep.test:1" };

        new GrpcProxyInitializer(Proxy(false, ProxyProtocolScheme.Http), environment, logger).Dispose();

        Assert.Equal("http://keep.test:1", Assert.Single(environment).Value);
    }

    [Fact]
    public void UnknownSchemeThrows()
    {
        // 7 lies outside the enum's two values.
        Assert.Throws<ArgumentException>(() =>
            new GrpcProxyInitializer(Proxy(true, (ProxyProtocolScheme)7), new InMemoryEnvironment(), logger));
    }
}
