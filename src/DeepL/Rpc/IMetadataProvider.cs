/*
 * Contract for reading the current gRPC call metadata, or a copy extended by one entry.
 */
using Grpc.Core;
using JetBrains.Annotations;

namespace DeepL.Rpc
{
	[PublicAPI]
	public interface IMetadataProvider
	{
		Metadata Metadata { get; }

		Metadata WithEntry(Metadata.Entry entry);
	}
}
