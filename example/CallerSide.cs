/*
 * Implements ten interfaces on one object, so Program can pass the same instance wherever a login
 * facade, user configuration, app info, developer options, server information, header provider,
 * user agent, logger, clock or environment is wanted. The current user lives in a BehaviorSubject:
 * CurrentUser reads its latest value, ObserveUserChanges hands out the subject itself, and
 * SwitchTo pushes a new user to every subscriber. Logging writes one console line per call with a
 * level tag, while the clock and environment members pass straight to DateTime and Environment.
 */
using System.Reactive.Subjects;
using System.Text.RegularExpressions;
using DeepL.Models;
using DeepL.Models.Account;
using DeepL.Models.App;
using DeepL.Models.OptionsHandling;
using DeepL.Models.RequestHeader;
using DeepL.Models.Routing;
using DeepL.Utilities;
using DeepL.Utilities.Environment;
using DeepL.Utilities.Logging;

namespace Example;

/// <summary>
/// What the calling app hands the library: its login, settings, headers, console log, clock and environment.
/// </summary>
internal sealed class CallerSide(IUser user) : ILoginFacade, IUserConfigurationHandling, IAppInfo, IReadDeveloperOptions,
    IServerInformation, ICommonRequestHeaderProvider, IDeepLUserAgentWithOS, ILogger, IDateTimeSource, IEnvironmentVariableManager
{
    /// <summary>
    /// BehaviorSubject replays its latest user to each new subscriber, so code that subscribes
    /// later still sees the current user at once.
    /// </summary>
    private readonly BehaviorSubject<IUser> users = new(user);

    public IUser CurrentUser => users.Value;
    public IObservable<IUser> ObserveUserChanges => users;
    public void SwitchTo(IUser nextUser) => users.OnNext(nextUser);
    /// <summary>
    /// Null when the current user does not implement IUserWithIdentity, and when its Token is null.
    /// </summary>
    public string? UserToken => (CurrentUser as IUserWithIdentity)?.Token;

    public Guid UserId { get; } = Guid.NewGuid();
    public string? XDeepLOptions => "example-option";
    public bool GrpcDebugLogging => true;
    public bool IsTest => true;

    public IEnumerable<KeyValuePair<string, string>> GetCommonRequestHeaders() =>
        [new("x-app-version", "1.0"), new("x-app-language", "en")];

    public string WithOS => $"ExampleApp/1.0 ({Environment.OSVersion.Platform})";

    public void Debug(string messageTemplate, params object[] propertyValues) => Write("DBG", messageTemplate, propertyValues);
    public void Info(string messageTemplate, params object[] propertyValues) => Write("INF", messageTemplate, propertyValues);
    public void Warning(string messageTemplate, params object[] propertyValues) => Write("WRN", messageTemplate, propertyValues);
    public void Error(string messageTemplate, params object[] propertyValues) => Write("ERR", messageTemplate, propertyValues);

    /// <summary>
    /// Fills the template's named holes with the values in order.
    /// </summary>
    private static void Write(string level, string messageTemplate, object[] propertyValues)
    {
        var next = 0;
        // Each {word} hole takes the next value in order of appearance; holes beyond the values
        // stay as written, and extra values are dropped. Example: "call {a} {b}" with [1] prints
        // "call 1 {b}".
        Console.WriteLine($"[{level}] " + Regex.Replace(messageTemplate, @"\{\w+\}",
            hole => next < propertyValues.Length ? $"{propertyValues[next++]}" : hole.Value));
    }

    public DateTime Now => DateTime.Now;
    public DateTime UtcNow => DateTime.UtcNow;

    public string? GetEnvironmentVariable(string name) => Environment.GetEnvironmentVariable(name);
    public void SetEnvironmentVariable(string name, string? value) => Environment.SetEnvironmentVariable(name, value);
}
