/*
 * Exposes one flag, IsTest, describing the server in use.
 */
using JetBrains.Annotations;

namespace DeepL.Models.Routing
{
	[PublicAPI]
	public interface IServerInformation
	{
		bool IsTest { get; }
	}
}
