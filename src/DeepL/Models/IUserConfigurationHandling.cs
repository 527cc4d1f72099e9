/*
 * Exposes one nullable string, the user token, to readers of configuration.
 */
using JetBrains.Annotations;

namespace DeepL.Models
{
	[PublicAPI]
	public interface IUserConfigurationHandling
	{
		string? UserToken { get; }
	}
}
