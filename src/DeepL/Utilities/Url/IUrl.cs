/*
 * Describes an endpoint: the full URL, the host the server sees, and a certificate-store flag.
 */
using JetBrains.Annotations;

namespace DeepL.Utilities.Url
{
	[PublicAPI]
	public interface IUrl
	{
		string FullPathWithQuery { get; }
		string Host { get; }
		bool IsCertificateFromStoreRequired { get; }
	}
}
