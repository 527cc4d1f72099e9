/*
 * Describes how to build an HttpClient. As a record it compares by value, so equal configurations
 * act as the same key and share one builder.
 */
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;
using DeepL.Models.Account;

namespace DeepL.Rpc;

internal record HttpClientBuilderConfiguration(
    bool UseCommonRequestHeader,
    bool UseSessionCookie,
    bool UseSessionCookieSso,
    Func<UserSso, IEnumerable<Cookie>>? SsoCookiesFactory,
    Action<HttpClientHandler>? HttpClientHandlerAction,
    Action<HttpClient>? HttpClientAction);
