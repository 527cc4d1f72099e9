/*
 * Builds a gRPC channel from an IUrl. The URL's scheme picks plain or TLS credentials. When the
 * URL asks for it, the TLS roots come from the local root certificate store, turned into PEM text.
 * The host and port are parsed from the URL's full path and query.
 */
using DeepL.Utilities;
using DeepL.Utilities.Url;
using Grpc.Core;
using JetBrains.Annotations;
using System;
using System.Linq;
using System.Security.Cryptography.X509Certificates;
using System.Text;

namespace DeepL.Rpc.Channel
{
	[PublicAPI]
	internal sealed class ChannelFactory : IChannelFactory
	{
		public ChannelBase CreateChannel(IUrl url)
		{
			// Parsing the full string with System.Uri gives the scheme, host and port used below;
			// a malformed string makes the Uri constructor throw.
			var deepLUrl = new Uri(url.FullPathWithQuery);

			ChannelCredentials credentials = ChannelCredentials.Insecure;
			// Any scheme ending in "s", such as "https", in any letter case, switches from
			// insecure to TLS credentials; every other scheme stays insecure.
			if (deepLUrl.Scheme.EndsWith("s", StringComparison.OrdinalIgnoreCase))
			{
				if (url.IsCertificateFromStoreRequired)
				{
					var userStoreCerts = GetDeepLCertificatesFromStore();
					// An empty or null store result falls back to default SslCredentials rather
					// than passing an empty root list.
					credentials = userStoreCerts?.Any() == true ? new SslCredentials(CertificatesToText(userStoreCerts)) : new SslCredentials();
				}
				else
				{
					credentials = new SslCredentials();
				}
			}

			// Uri reports -1 when the scheme has no known default port and none is given, so only
			// a positive port is passed explicitly.
			return deepLUrl.Port > 0
				? new Grpc.Core.Channel(deepLUrl.DnsSafeHost, deepLUrl.Port, credentials)
				: new Grpc.Core.Channel(deepLUrl.DnsSafeHost, credentials);
		}

		private static X509Certificate[] GetDeepLCertificatesFromStore()
		{
			// Without a StoreLocation argument, this opens the current user's Root store.
			var store = new X509Store(StoreName.Root);
			store.Open(OpenFlags.ReadOnly);
			return store.Certificates.OfType<X509Certificate>().ToArray();
		}

		private static string CertificatesToText(X509Certificate[] certificates)
		{
			// Each certificate becomes one PEM block: DER bytes in base64, broken into lines,
			// between BEGIN and END markers. Two certificates give two blocks one after another.
			return certificates.Aggregate(new StringBuilder(), (sb, c) =>
			{
				sb.AppendLine("-----BEGIN CERTIFICATE-----");
				sb.AppendLine(Convert.ToBase64String(c.Export(X509ContentType.Cert), Base64FormattingOptions.InsertLineBreaks));
				sb.AppendLine("-----END CERTIFICATE-----");
				return sb;
			}).ToString();
		}
	}
}
