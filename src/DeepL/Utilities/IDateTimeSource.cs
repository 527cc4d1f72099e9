/*
 * An injectable clock giving local and UTC time, so tests can hold time fixed.
 */
using JetBrains.Annotations;
using System;

namespace DeepL.Utilities
{
	[PublicAPI]
	public interface IDateTimeSource
	{
		DateTime Now { get; }
		DateTime UtcNow { get; }
	}
}
