/*
 * The two proxy schemes; the proxy initializer tests expect any other value to be rejected.
 */
using JetBrains.Annotations;

namespace DeepL.Models.OptionsHandling
{
	[PublicAPI]
	public enum ProxyProtocolScheme
	{
		Http,
		Https
	}
}
