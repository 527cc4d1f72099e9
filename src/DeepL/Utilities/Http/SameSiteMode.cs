/*
 * The three SameSite values a cookie can carry.
 */
using JetBrains.Annotations;

namespace DeepL.Utilities.Http
{
	[PublicAPI]
	public enum SameSiteMode
	{
		None,
		Lax,
		Strict
	}
}
