/*
 * A record user whose login flag and optional token come straight from its constructor.
 */
using DeepL.Models.Account;

namespace Example;

internal sealed record User(bool IsLoggedIn, string? Token) : IUserWithIdentity;
