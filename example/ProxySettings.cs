using System.Reactive;
using System.Reactive.Linq;
using DeepL.Models.OptionsHandling;

namespace Example;

/// <summary>
/// The user's proxy settings: an HTTP proxy at <paramref name="address"/> ("host:port"), or none.
/// </summary>
internal sealed class ProxySettings(string? address) : IUserProxyHandling
{
    public bool AreSettingsApplyable() => address is not null;

    public ProxyProtocolScheme ProtocolScheme => ProxyProtocolScheme.Http;

    public string BuildProxyServerString(bool withProtocolScheme) => withProtocolScheme ? $"http://{address}" : address ?? "";

    public IObservable<Unit> ObserveChange => Observable.Never<Unit>();
}
