using JetBrains.Annotations;
using System;
using System.Reactive.Disposables;

namespace DeepL.Utilities.Extensions
{
	[PublicAPI]
	public static class DisposableExt
	{
		/// <summary>
		/// Hands the disposable to <paramref name="compositeDisposable"/> and returns it, so a chain can go on.
		/// </summary>
		public static T DisposeLaterBy<T>(this T disposable, CompositeDisposable compositeDisposable) where T : IDisposable
		{
			compositeDisposable.Add(disposable);
			return disposable;
		}
	}
}
