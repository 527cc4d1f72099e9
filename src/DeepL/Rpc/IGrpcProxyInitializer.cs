/*
 * A disposable handle for gRPC proxy setup; its tests expect disposing to put the previous
 * environment variable back.
 */
using JetBrains.Annotations;
using System;

namespace DeepL.Rpc
{
	[PublicAPI]
	public interface IGrpcProxyInitializer : IDisposable
	{
	}
}
