using JetBrains.Annotations;
using System;
using System.Reactive;

namespace DeepL.Models.OptionsHandling
{
	[PublicAPI]
	public interface IUserProxyHandling
	{
		bool AreSettingsApplyable();
		ProxyProtocolScheme ProtocolScheme { get; }

		/// <summary>
		/// With <paramref name="withProtocolScheme"/> the string starts with the scheme, e.g. "http://host:port".
		/// </summary>
		string BuildProxyServerString(bool withProtocolScheme);

		IObservable<Unit> ObserveChange { get; }
	}
}
