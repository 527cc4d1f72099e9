/*
 * The minimal user contract: only whether the user is logged in.
 */
using JetBrains.Annotations;

namespace DeepL.Models.Account
{
	[PublicAPI]
	public interface IUser
	{
		bool IsLoggedIn { get; }
	}
}
