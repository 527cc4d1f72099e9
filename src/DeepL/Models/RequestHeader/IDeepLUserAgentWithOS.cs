/*
 * Supplies a user-agent string that includes the operating system.
 */
using JetBrains.Annotations;

namespace DeepL.Models.RequestHeader
{
	[PublicAPI]
	public interface IDeepLUserAgentWithOS
	{
		string WithOS { get; }
	}
}
