/*
 * Exposes the current user plus a stream that announces user changes.
 */
using JetBrains.Annotations;
using System;

namespace DeepL.Models.Account
{
	[PublicAPI]
	public interface ILoginFacade
	{
		IUser CurrentUser { get; }
		IObservable<IUser> ObserveUserChanges { get; }
	}
}
