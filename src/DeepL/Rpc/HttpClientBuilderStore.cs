/*
 * Caches one IHttpClientBuild per configuration, creating it through the injected factory on first
 * request. Later requests with an equal configuration get the same instance and therefore observe
 * the same HttpClient.
 */
using System;
using System.Collections.Concurrent;

namespace DeepL.Rpc;

/// <inheritdoc />
internal class HttpClientBuilderStore : IHttpClientBuilderStore
{
    private readonly ConcurrentDictionary<HttpClientBuilderConfiguration, IHttpClientBuild> httpClientBuildStore = new();
    private readonly Func<HttpClientBuilderConfiguration, IHttpClientBuild> httpClientBuildFactory;

    public HttpClientBuilderStore(Func<HttpClientBuilderConfiguration, IHttpClientBuild> httpClientBuildFactory)
    {
        this.httpClientBuildFactory = httpClientBuildFactory;
    }

    /// <inheritdoc /> 
    public IHttpClientBuild GetOrAdd(HttpClientBuilderConfiguration httpClientBuilderConfiguration) =>
        httpClientBuildStore.GetOrAdd(httpClientBuilderConfiguration, httpClientBuildFactory);
}
