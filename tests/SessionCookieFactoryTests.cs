/*
 * Tests SessionCookieFactory with a substituted token source and a fixed clock, so cookie fields
 * and expiry are deterministic.
 */
using DeepL.Models;
using DeepL.Rpc;
using DeepL.Rpc.Extensions;
using DeepL.Utilities;
using NSubstitute;
using Xunit;

namespace LogicTests;

public class SessionCookieFactoryTests
{
    /// <summary>
    /// A fixed instant lets the expected expiry be computed exactly as now plus 100 years.
    /// </summary>
    private static readonly DateTime now = new(2026, 12, 13, 10, 0, 0);

    internal static SessionCookieFactory Factory(string? token)
    {
        var userConfiguration = Substitute.For<IUserConfigurationHandling>();
        userConfiguration.UserToken.Returns(token);
        var clock = Substitute.For<IDateTimeSource>();
        clock.Now.Returns(now);
        return new SessionCookieFactory(userConfiguration, clock);
    }

    [Fact]
    public void SessionCookieCarriesTheTokenForAHundredYears_AsANetCookie()
    {
        var cookie = Factory("tok").CreateSessionCookie().ToNetCookie();

        // Checks that the conversion to a network cookie keeps name, value, domain, path and
        // expiry.
        Assert.Equal(("dl_session", "tok", ".translator.example", "/", now.AddYears(100)),
            (cookie.Name, cookie.Value, cookie.Domain, cookie.Path, cookie.Expires));
        Assert.Equal((true, false, false), (cookie.HttpOnly, cookie.Secure, cookie.Discard));
    }

    [Fact]
    public void SsoVariantIsSecureAndDiscard_AndAMissingTokenGivesAnEmptyValue()
    {
        // A null token gives an empty value rather than null, and the SSO variant turns on Secure
        // and Discard.
        var cookie = Factory(null).CreateSessionCookieForSso();

        Assert.Equal(("", true, true), (cookie.Value, cookie.Secure, cookie.Discard));
    }
}
