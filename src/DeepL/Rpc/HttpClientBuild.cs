/*
 * Keeps an HttpClient that matches the current login and proxy state and publishes it through a
 * BehaviorSubject. Subscribers receive the current client at once and each rebuilt one afterwards.
 * BuildHttpClient assembles cookies, proxy, user agent and optional common headers according to
 * the configuration, then lets the configuration's callbacks adjust the handler and the client. A
 * SerialDisposable owns the latest client, and the subject and all subscriptions are torn down
 * together on Dispose.
 */
using System;
using System.Net;
using System.Net.Http;
using System.Net.Http.Headers;
using System.Reactive;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;
using DeepL.Models.Account;
using DeepL.Models.OptionsHandling;
using DeepL.Models.RequestHeader;
using DeepL.Rpc.Extensions;
using DeepL.Utilities.Extensions;
using DeepL.Utilities.Http;
using DeepL.Utilities.Logging;
using ILogger = DeepL.Utilities.Logging.ILogger;

namespace DeepL.Rpc;

/// <inheritdoc />
internal class HttpClientBuild : IHttpClientBuild
{
    private readonly CompositeDisposable compositeDisposable = new();
    private readonly BehaviorSubject<HttpClient> observeHttpClient;

    /// <inheritdoc />
    public IObservable<HttpClient> ObserveHttpClient => observeHttpClient.AsObservable();

    /// <inheritdoc />
    public HttpClient CurrentHttpClient => observeHttpClient.Value;

    public HttpClientBuild(
        HttpClientBuilderConfiguration configuration,
        ILoginFacade loginFacade,
        IUserProxyHandling userProxyHandling,
        ISessionCookieFactory sessionCookieFactory,
        ICommonRequestHeaderProvider commonRequestHeaderProvider,
        IDeepLUserAgentWithOS deepLUserAgentWithOs,
        ILogger logger)
    {
        // Assigning a new client here disposes the previous one. A caller still holding an earlier
        // CurrentHttpClient therefore has a disposed instance after any rebuild.
        var serialHttpClientDisposal = new SerialDisposable().DisposeLaterBy(compositeDisposable);
        HttpClient BuildHttpClient()
        {
            var cookieContainer = new CookieContainer();
            // The session cookie is added only for a logged-in user; UseSessionCookieSso selects
            // the SSO variant of that cookie.
            if (configuration.UseSessionCookie)
            {
                if (loginFacade.CurrentUser.IsLoggedIn)
                {
                    cookieContainer.Add(configuration.UseSessionCookieSso
                        ? sessionCookieFactory.CreateSessionCookieForSso().ToNetCookie()
                        : sessionCookieFactory.CreateSessionCookie().ToNetCookie());
                }
            }

            if (configuration.SsoCookiesFactory != null)
            {
                // SSO cookies require a UserSso; for any other user type the factory is not
                // called.
                if (loginFacade.CurrentUser is UserSso currentUserSso)
                {
                    var cookies = configuration.SsoCookiesFactory.Invoke(currentUserSso);
                    foreach (var cookie in cookies)
                    {
                        cookieContainer.Add(cookie);
                    }
                }
            }

            var webProxy = BuildWebProxy(userProxyHandling, logger);
            var httpClientHandler = new HttpClientHandler
            {
                UseCookies = true, // enable cookies
                UseDefaultCredentials = true, // support NTLM Proxy Auth
                CookieContainer = cookieContainer,
                Proxy = webProxy,
            };
            var httpClient = new HttpClient(httpClientHandler);
            serialHttpClientDisposal.Disposable = httpClient;

            var headers = httpClient.DefaultRequestHeaders;
            headers.Add(RequestHeaderNames.UserAgent, deepLUserAgentWithOs.WithOS);
            if (configuration.UseCommonRequestHeader)
            {
                foreach (var commonHeader in commonRequestHeaderProvider.GetCommonRequestHeaders())
                {
                    headers.Add(commonHeader.Key, commonHeader.Value);
                }
            }

            // The callbacks run last, after the defaults and headers are set, so they can override
            // them.
            configuration.HttpClientHandlerAction?.Invoke(httpClientHandler);
            configuration.HttpClientAction?.Invoke(httpClient);

            return httpClient;
        }

        // The first client is built synchronously here, so CurrentHttpClient has a value before
        // any change notification arrives.
        observeHttpClient = new BehaviorSubject<HttpClient>(BuildHttpClient())
            .DisposeLaterBy(compositeDisposable);

        // Login changes cause a rebuild only when session or SSO cookies are used, whereas proxy
        // changes always cause one.
        Observable.Merge(loginFacade.ObserveUserChanges
                    .Where(_ => configuration.UseSessionCookie || configuration.SsoCookiesFactory != null).SelectUnit(),
                userProxyHandling.ObserveChange)
            .Select(_ => BuildHttpClient())
            .Subscribe(observeHttpClient)
            .DisposeLaterBy(compositeDisposable);
    }

    /// <inheritdoc />
    public void Dispose() => compositeDisposable.Dispose();

    /// <summary>
    /// Returns null when the proxy settings are not applicable. A proxy string that is not a valid
    /// absolute URI makes the Uri constructor throw.
    /// </summary>
    internal static WebProxy? BuildWebProxy(IUserProxyHandling userProxyHandling, ILogger logger)
    {
        WebProxy? webProxy = userProxyHandling.AreSettingsApplyable()
            ? new WebProxy { Address = new Uri(userProxyHandling.BuildProxyServerString(true)) }
            : null;

        if (webProxy is not null)
            logger.Info("Using webproxy for http request handler '{ProxyAddress}'", webProxy.Address);
        else
            logger.Info("No webproxy for http request handler in use");

        return webProxy;
    }
}
