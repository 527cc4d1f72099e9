/*
 * Supplies name-value header pairs that are added to outgoing requests by default.
 */
using JetBrains.Annotations;
using System.Collections.Generic;

namespace DeepL.Models.RequestHeader
{
	[PublicAPI]
	public interface ICommonRequestHeaderProvider
	{
		IEnumerable<KeyValuePair<string, string>> GetCommonRequestHeaders();
	}
}
