/*
 * A user that can also carry a token, which may be null.
 */
using JetBrains.Annotations;

namespace DeepL.Models.Account
{
	[PublicAPI]
	public interface IUserWithIdentity : IUser
	{
		string? Token { get; }
	}
}
