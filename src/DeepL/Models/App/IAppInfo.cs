/*
 * Supplies one Guid-valued user identifier to readers of app info.
 */
using JetBrains.Annotations;
using System;

namespace DeepL.Models.App
{
	[PublicAPI]
	public interface IAppInfo
	{
		Guid UserId { get; }
	}
}
