/*
 * Tests HttpClientBuild as produced through HttpClientBuilder and HttpClientBuilderStore. It uses
 * a LoginFacadeFake, a proxy whose ObserveChange is a test-controlled Subject, and fixed common
 * headers and user agent. Builder() captures the HttpClientHandler so tests can read the site's
 * cookies and the proxy. The cases cover the initial client setup, client replacement when the
 * user or proxy changes, one build per distinct configuration, disabling common headers, caller
 * hooks, and the SSO cookie options.
 */
using System.Net;
using System.Reactive;
using System.Reactive.Subjects;
using DeepL.Models.Account;
using DeepL.Models.OptionsHandling;
using DeepL.Models.RequestHeader;
using DeepL.Rpc;
using DeepL.Utilities.Logging;
using NSubstitute;
using Xunit;

namespace LogicTests;

public class HttpClientBuildTests
{
    private static readonly Uri site = new("https://www.translator.example/");

    private readonly LoginFacadeFake loginFacade = new(LoginFacadeFake.User(true, "tok"));
    private readonly Subject<Unit> proxyChanges = new();
    /// <summary>
    /// One store is shared by every builder in a test, so builders with equal configurations get
    /// the same build.
    /// </summary>
    private readonly HttpClientBuilderStore store;
    /// <summary>
    /// Set each time the WithHttpClientHandler hook runs, so it follows the latest client built.
    /// </summary>
    private HttpClientHandler? handler;

    public HttpClientBuildTests()
    {
        var proxy = Substitute.For<IUserProxyHandling>();
        proxy.AreSettingsApplyable().Returns(true);
        proxy.BuildProxyServerString(true).Returns("http://proxy.test:3128");
        proxy.ObserveChange.Returns(proxyChanges);
        var headers = Substitute.For<ICommonRequestHeaderProvider>();
        headers.GetCommonRequestHeaders().Returns([new KeyValuePair<string, string>("x-common", "1")]);
        var userAgent = Substitute.For<IDeepLUserAgentWithOS>();
        userAgent.WithOS.Returns("App/1.0 (Linux)");
        store = new HttpClientBuilderStore(configuration => new HttpClientBuild(configuration, loginFacade, proxy,
            SessionCookieFactoryTests.Factory("tok"), headers, userAgent, Substitute.For<ILogger>()));
    }

    private IHttpClientBuilder Builder() => new HttpClientBuilder(store).WithHttpClientHandler(h => handler = h);

    /// <summary>
    /// Reads a cookie the handler would send to the site; null when there is none.
    /// </summary>
    private Cookie? Cookie(string name) => handler!.CookieContainer.GetCookies(site)[name];

    [Fact]
    public void ClientHasUserAgentCommonHeadersSessionCookieAndProxy_AndIsReplacedWhenTheUserChanges()
    {
        var build = Builder().Create();
        var client = build.CurrentHttpClient;

        Assert.Equal("App/1.0 (Linux)", client.DefaultRequestHeaders.UserAgent.ToString());
        Assert.Equal("1", client.DefaultRequestHeaders.GetValues("x-common").Single());
        Assert.Equal("tok", Cookie("dl_session")?.Value);
        // The proxy string with its scheme becomes the handler's proxy for the site.
        Assert.Equal(new Uri("http://proxy.test:3128"), handler!.Proxy!.GetProxy(site));

        // Logging out makes the build replace its client: the old one is disposed and the new
        // handler holds no session cookie.
        loginFacade.SwitchTo(LoginFacadeFake.User(false, "tok"));

        Assert.NotSame(client, build.CurrentHttpClient);
        Assert.Throws<ObjectDisposedException>(() => client.CancelPendingRequests());
        Assert.Null(Cookie("dl_session"));
    }

    [Fact]
    public void OneBuildPerDistinctConfiguration()
    {
        var build = new HttpClientBuilder(store).Create();

        Assert.Same(build, new HttpClientBuilder(store).Create());
        // WithoutSessionCookie changes the configuration, so it gets its own build.
        Assert.NotSame(build, new HttpClientBuilder(store).WithoutSessionCookie().Create());
    }

    [Fact]
    public void CommonHeadersCanBeTurnedOff_AndCallerHooksRunLast()
    {
        string? userAgentSeenByHook = null;

        var client = Builder().WithoutCommonRequestHeader()
            .WithHttpClient(c => userAgentSeenByHook = c.DefaultRequestHeaders.UserAgent.ToString())
            .Create().CurrentHttpClient;

        Assert.False(client.DefaultRequestHeaders.Contains("x-common"));
        // The hook already sees the user agent, so caller hooks run after the build's own setup.
        Assert.Equal("App/1.0 (Linux)", userAgentSeenByHook);
    }

    /// <summary>
    /// One cookie holding the SSO user's token, on the site's parent domain.
    /// </summary>
    private static IEnumerable<Cookie> SsoCookies(UserSso user) => [new Cookie("sso", user.Token, "/", ".translator.example")];

    [Fact]
    public void SsoSessionCookieIsSecure_AndSsoCookiesAreOnlyForAnSsoUser()
    {
        Builder().WithSessionCookieForSso().WithSsoCookies(SsoCookies).Create();

        Assert.True(Cookie("dl_session")!.Secure);
        // There is no sso cookie for the initial user.
        Assert.Null(Cookie("sso"));

        loginFacade.SwitchTo(new UserSso { IsLoggedIn = true, Token = "sso-token" });

        Assert.Equal("sso-token", Cookie("sso")?.Value);
    }

    [Fact]
    public void WithoutSessionCookieSsoCookiesStillFollowTheUser()
    {
        Builder().WithoutSessionCookie().WithSsoCookies(SsoCookies).Create();

        loginFacade.SwitchTo(new UserSso { IsLoggedIn = true, Token = "sso-token" });
        Assert.Equal("sso-token", Cookie("sso")?.Value);

        loginFacade.SwitchTo(LoginFacadeFake.User(false, "tok"));
        // Switching to a non-SSO user removes the sso cookie again.
        Assert.Null(Cookie("sso"));
    }

    [Fact]
    public void WithoutSessionCookieOnlyAProxyChangeReplacesTheClient()
    {
        var build = Builder().WithoutSessionCookie().Create();
        var client = build.CurrentHttpClient;

        // Without a session cookie, a user change keeps the same client and adds no session
        // cookie; only the proxy signal below triggers replacement.
        loginFacade.SwitchTo(LoginFacadeFake.User(true, "other"));

        Assert.Same(client, build.CurrentHttpClient);
        Assert.Null(Cookie("dl_session"));

        proxyChanges.OnNext(Unit.Default);

        Assert.NotSame(client, build.CurrentHttpClient);
        // The replaced client has been disposed.
        Assert.Throws<ObjectDisposedException>(() => client.CancelPendingRequests());
    }
}
