/*
 * Contract for creating a gRPC channel from an IUrl.
 */
using DeepL.Utilities.Url;
using Grpc.Core;
using JetBrains.Annotations;

namespace DeepL.Rpc.Channel
{
	[PublicAPI]
	public interface IChannelFactory
	{
		ChannelBase CreateChannel(IUrl url);
	}
}
