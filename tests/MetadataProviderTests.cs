/*
 * Tests that MetadataProvider builds gRPC call metadata in a fixed order (client id, common
 * headers, options header, session id) and that it follows user changes pushed through the login
 * fake. Create wires substitutes for every dependency, and Keys flattens entry keys in order so
 * each test compares order and presence as one string.
 */
using System.Reactive.Disposables;
using DeepL.Models.Account;
using DeepL.Models.App;
using DeepL.Models.OptionsHandling;
using DeepL.Models.RequestHeader;
using DeepL.Models.Routing;
using DeepL.Rpc;
using Grpc.Core;
using NSubstitute;
using Xunit;

namespace LogicTests;

public class MetadataProviderTests
{
    /// <summary>
    /// Generated once per test run and shared, so the substitute in Create and the assertions
    /// expect the same id.
    /// </summary>
    internal static readonly Guid ClientId = Guid.NewGuid();

    /// <summary>
    /// The defaults of a test server and the options value "opt" make the options header appear
    /// unless a test overrides them.
    /// </summary>
    internal static MetadataProvider Create(ILoginFacade loginFacade, bool isTest = true, string? options = "opt")
    {
        var appInfo = Substitute.For<IAppInfo>();
        appInfo.UserId.Returns(ClientId);
        var headers = Substitute.For<ICommonRequestHeaderProvider>();
        headers.GetCommonRequestHeaders().Returns([new KeyValuePair<string, string>("x-common", "1")]);
        var developerOptions = Substitute.For<IReadDeveloperOptions>();
        developerOptions.XDeepLOptions.Returns(options);
        var serverInformation = Substitute.For<IServerInformation>();
        serverInformation.IsTest.Returns(isTest);
        return new MetadataProvider(appInfo, headers, loginFacade, developerOptions, serverInformation, new CompositeDisposable());
    }

    private static string Keys(Metadata metadata) => string.Join(",", metadata.Select(e => e.Key));

    [Fact]
    public void ClientIdFirst_ThenCommonHeadersOptionsAndSessionIdWhileLoggedIn()
    {
        var loginFacade = new LoginFacadeFake(LoginFacadeFake.User(true, "tok"));
        var provider = Create(loginFacade);

        Assert.Equal("client-id,x-common,x-deepl-options,session-id", Keys(provider.Metadata));
        Assert.Equal(ClientId.ToString(), provider.Metadata.GetValue("client-id"));
        Assert.Equal("tok", provider.Metadata.GetValue("session-id"));

        // The token is still "tok" here, so the session id disappears only because the user is now
        // logged out.
        loginFacade.SwitchTo(LoginFacadeFake.User(false, "tok"));
        // The extra entry is expected after the provider's own entries, in the order they have at
        // that moment.
        var withEntry = provider.WithEntry(new Metadata.Entry("extra", "1"));

        Assert.Equal("client-id,x-common,x-deepl-options", Keys(provider.Metadata));
        Assert.Equal("client-id,x-common,x-deepl-options,extra", Keys(withEntry));
    }

    /// <summary>
    /// Both cases must omit the options header: a non-test server with a value, and a test server
    /// with an empty value.
    /// </summary>
    [Theory]
    [InlineData(false, "opt")]
    [InlineData(true, "")]
    public void OptionsHeaderOnlyOnATestServerWithAValue(bool isTest, string options)
    {
        var provider = Create(new LoginFacadeFake(LoginFacadeFake.User(false, null)), isTest, options);

        Assert.Equal("client-id,x-common", Keys(provider.Metadata));
    }

    [Theory]
    [InlineData(true)]
    [InlineData(false)]
    public void NoSessionIdForALoggedInUserWithoutToken(bool withIdentity)
    {
        // Covers both user shapes; either way, being logged in without a token must yield no
        // session-id entry.
        var user = withIdentity ? LoginFacadeFake.User(true, null) : Substitute.For<IUser>();
        user.IsLoggedIn.Returns(true);

        var provider = Create(new LoginFacadeFake(user));

        Assert.Null(provider.Metadata.Get("session-id"));
    }
}
