using JetBrains.Annotations;

namespace DeepL.Models.Account
{
	[PublicAPI]
	/// <summary>
	/// A user signed in through single sign-on.
	/// </summary>
	public class UserSso : IUserWithIdentity
	{
		public bool IsLoggedIn { get; init; }
		public string? Token { get; init; }
	}
}
