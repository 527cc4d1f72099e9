/*
 * A read-only description of one HTTP cookie: where it applies, its value, its lifetime, and flags
 * such as HttpOnly, Secure and SameSite.
 */
using JetBrains.Annotations;
using System;

namespace DeepL.Utilities.Http
{
	[PublicAPI]
	public interface ICookie
	{
		string Domain { get; }
		string Name { get; }
		string Path { get; }
		string Value { get; }
		bool HttpOnly { get; }
		DateTime? Expires { get; }
		bool Secure { get; }
		SameSiteMode SameSite { get; }
		bool Discard { get; }
	}
}
