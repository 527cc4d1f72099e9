using JetBrains.Annotations;

namespace DeepL.Models.Account
{
	/// <summary>
	/// A user signed in through single sign-on.
	/// </summary>
	[PublicAPI]
	public class UserSso : IUserWithIdentity
	{
		public bool IsLoggedIn { get; init; }
		public string? Token { get; init; }
	}
}
