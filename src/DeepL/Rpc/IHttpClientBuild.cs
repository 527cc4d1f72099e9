/*
 * Exposes a built HttpClient as its current value and as an observable stream.
 */
using JetBrains.Annotations;
using System;
using System.Net.Http;

namespace DeepL.Rpc
{
	[PublicAPI]
	public interface IHttpClientBuild
	{
		IObservable<HttpClient> ObserveHttpClient { get; }
		HttpClient CurrentHttpClient { get; }
	}
}
