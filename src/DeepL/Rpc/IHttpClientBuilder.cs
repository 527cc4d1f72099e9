/*
 * Fluent contract for configuring an HttpClient. Each With or Without call returns a builder, so
 * calls can be chained. Create then produces the IHttpClientBuild.
 */
using DeepL.Models.Account;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.Net;
using System.Net.Http;

namespace DeepL.Rpc
{
	[PublicAPI]
	public interface IHttpClientBuilder
	{
		IHttpClientBuilder WithoutCommonRequestHeader();
		IHttpClientBuilder WithSessionCookieForSso();
		IHttpClientBuilder WithoutSessionCookie();
		/// <summary>
		/// The factory maps a UserSso to the cookies to attach.
		/// </summary>
		IHttpClientBuilder WithSsoCookies(Func<UserSso, IEnumerable<Cookie>> factory);
		IHttpClientBuilder WithHttpClientHandler(Action<HttpClientHandler> action);
		IHttpClientBuilder WithHttpClient(Action<HttpClient> action);

		IHttpClientBuild Create();
	}
}
