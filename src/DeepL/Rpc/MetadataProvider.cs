/*
 * Keeps the gRPC metadata that goes with each call. The defaults are built once: a client-id, the
 * common request headers and, on test servers, developer options. A BehaviorSubject holds the
 * current set. Each user change rebuilds it from the defaults and adds a session-id while the user
 * is logged in with a token. Callers read the latest value, or get a copy with one extra entry.
 * The subscription lives until the given CompositeDisposable is disposed.
 */
using DeepL.Models;
using DeepL.Models.Account;
using DeepL.Models.App;
using DeepL.Models.OptionsHandling;
using DeepL.Models.RequestHeader;
using DeepL.Models.Routing;
using DeepL.Utilities.Extensions;
using Grpc.Core;
using JetBrains.Annotations;
using System;
using System.Collections.Generic;
using System.ComponentModel;
using System.Linq;
using System.Reactive.Disposables;
using System.Reactive.Linq;
using System.Reactive.Subjects;

namespace DeepL.Rpc
{
	[ImmutableObject(false)]
	internal class MetadataProvider : IMetadataProvider
	{
		private readonly BehaviorSubject<Metadata> observeMetadata;

		public MetadataProvider(
			IAppInfo appInfo,
			ICommonRequestHeaderProvider commonRequestHeaderProvider,
			ILoginFacade loginFacade,
			IReadDeveloperOptions readDeveloperOptions,
			IServerInformation serverInformation,
			CompositeDisposable compositeDisposable)
		{
			// ToList fixes the entries once, so later rebuilds reuse the same list instead of
			// re-running the projection. client-id always comes first.
			var defaultMetadata = commonRequestHeaderProvider.GetCommonRequestHeaders()
				.Select(rhp => new Metadata.Entry(rhp.Key, rhp.Value))
				.Prepend(new Metadata.Entry("client-id", appInfo.UserId.ToString()))
				.ToList();

			// The options entry is added only when the server is a test server and an options
			// string is set.
			if (serverInformation.IsTest && !string.IsNullOrEmpty(readDeveloperOptions.XDeepLOptions))
				defaultMetadata.Add(new Metadata.Entry("X-DeepL-Options", readDeveloperOptions.XDeepLOptions));

			// Seeding with the defaults means Metadata has a value before any user change arrives.
			observeMetadata = new BehaviorSubject<Metadata>(MakeMetadata(defaultMetadata));

			loginFacade.ObserveUserChanges
				.Select(u => MakeMetadata(u is IUserWithIdentity { IsLoggedIn: true, Token: { } token }
					? defaultMetadata.Append(new Metadata.Entry("session-id", token))
					: defaultMetadata))
				.Subscribe(observeMetadata)
				.DisposeLaterBy(compositeDisposable);
		}

		public Metadata Metadata => observeMetadata.Value;

		public Metadata WithEntry(Metadata.Entry entry)
		{
			// Copying into a new instance keeps the shared current Metadata unchanged. For
			// example, two entries plus one gives a new three-entry Metadata.
			var newMetadata = new Metadata();

			foreach (var data in Metadata)
				newMetadata.Add(data);

			newMetadata.Add(entry);

			return newMetadata;
		}

		internal static Metadata MakeMetadata(IEnumerable<Metadata.Entry> entries)
		{
			var metadata = new Metadata();

			foreach (var entry in entries)
				metadata.Add(entry);

			return metadata;
		}
	}
}
