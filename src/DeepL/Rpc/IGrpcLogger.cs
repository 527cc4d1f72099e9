/*
 * Contract for turning gRPC logging on and off.
 */
using JetBrains.Annotations;

namespace DeepL.Rpc
{
	[PublicAPI]
	public interface IGrpcLogger
	{
		void Activate();
		void Deactivate();
	}
}
