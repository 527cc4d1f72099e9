/*
 * Internal lookup that returns an IHttpClientBuild for a builder configuration through GetOrAdd.
 */
using JetBrains.Annotations;

namespace DeepL.Rpc
{
	[UsedImplicitly(ImplicitUseTargetFlags.WithMembers)]
	internal interface IHttpClientBuilderStore
	{
		IHttpClientBuild GetOrAdd(HttpClientBuilderConfiguration httpClientBuilderConfiguration);
	}
}
