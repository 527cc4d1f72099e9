/*
 * Read-only developer settings: an optional options string and a gRPC debug-logging switch.
 */
using JetBrains.Annotations;

namespace DeepL.Models.OptionsHandling
{
	[PublicAPI]
	public interface IReadDeveloperOptions
	{
		string? XDeepLOptions { get; }
		bool GrpcDebugLogging { get; }
	}
}
