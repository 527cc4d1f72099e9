using System.Reactive.Subjects;
using DeepL.Models.Account;
using NSubstitute;

namespace LogicTests;

/// <summary>
/// A login whose user changes replay the current user to each new subscriber, as the app's do.
/// </summary>
internal sealed class LoginFacadeFake : ILoginFacade
{
    private readonly BehaviorSubject<IUser> users;

    public LoginFacadeFake(IUser user) => users = new BehaviorSubject<IUser>(user);

    public IUser CurrentUser => users.Value;

    public IObservable<IUser> ObserveUserChanges => users;

    public void SwitchTo(IUser user) => users.OnNext(user);

    public static IUserWithIdentity User(bool isLoggedIn, string? token)
    {
        var user = Substitute.For<IUserWithIdentity>();
        user.IsLoggedIn.Returns(isLoggedIn);
        user.Token.Returns(token);
        return user;
    }
}
