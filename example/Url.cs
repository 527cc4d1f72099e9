/*
 * A plain record carrying the three IUrl values, with the certificate-store flag off by default.
 */
using DeepL.Utilities.Url;

namespace Example;

internal sealed record Url(string FullPathWithQuery, string Host, bool IsCertificateFromStoreRequired = false) : IUrl;
