/*
 * Builds the session cookie in two variants; the HttpClientBuild tests expect the SSO variant to
 * be Secure.
 */
using JetBrains.Annotations;

namespace DeepL.Utilities.Http
{
	[PublicAPI]
	public interface ISessionCookieFactory
	{
		ICookie CreateSessionCookie();
		ICookie CreateSessionCookieForSso();
	}
}
