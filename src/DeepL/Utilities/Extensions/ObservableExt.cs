/*
 * Replaces every element's value with Unit.Default, so only the timing of elements remains.
 */
using JetBrains.Annotations;
using System;
using System.Reactive;
using System.Reactive.Linq;

namespace DeepL.Utilities.Extensions
{
	[PublicAPI]
	public static class ObservableExt
	{
		public static IObservable<Unit> SelectUnit<T>(this IObservable<T> source) => source.Select(_ => Unit.Default);
	}
}
