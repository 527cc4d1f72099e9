/*
 * Holds the shared constant for the standard HTTP User-Agent header name.
 */
using JetBrains.Annotations;

namespace DeepL.Models.RequestHeader
{
	[PublicAPI]
	public static class RequestHeaderNames
	{
		public const string UserAgent = "User-Agent";
	}
}
