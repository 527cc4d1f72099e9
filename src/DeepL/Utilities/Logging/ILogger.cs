/*
 * A four-level logging contract taking a message template plus positional values; CallerSide fills
 * each {word} hole with the next value in order.
 */
using JetBrains.Annotations;

namespace DeepL.Utilities.Logging
{
	[PublicAPI]
	public interface ILogger
	{
		void Debug(string messageTemplate, params object[] propertyValues);
		void Info(string messageTemplate, params object[] propertyValues);
		void Warning(string messageTemplate, params object[] propertyValues);
		void Error(string messageTemplate, params object[] propertyValues);
	}
}
