/*
 * Forwards gRPC log calls to System.Diagnostics.Trace under the category "GRPC". Each logger has a
 * minimum level and an optional type name. Every public log method goes through one Write method.
 * Write drops messages below the minimum level, then prefixes the rest with the level and the type
 * name.
 */
using Grpc.Core.Logging;
using JetBrains.Annotations;
using System;
using System.Diagnostics;

namespace DeepL.Rpc.Channel
{
	[PublicAPI]
	internal sealed class TraceLogger : ILogger
	{
		private static readonly string category = "GRPC";

		private readonly string type;

		/// <summary>
		/// Leaves LogLevel at its enum default and the type name null.
		/// </summary>
		public TraceLogger() { }

		public TraceLogger(LogLevel level, string type = null)
		{
			LogLevel = level;
			this.type = type;
		}

		public LogLevel LogLevel { get; set; }

		private void Write(LogLevel level, string message, params object[] args)
		{
			// The filter relies on the LogLevel enum order; a message is written only when its
			// level is at or above the configured one.
			if (level < LogLevel)
				return;
			// With no arguments, the message is used as written, so braces in plain messages are
			// not treated as format placeholders.
			var msg = args.Length == 0 ? message : string.Format(message, args);
			// For example, Warning, "Foo.Bar" and "x" give "Warning Foo.Bar x". With no type name,
			// there are two spaces between the level and the message.
			var finalMessage = string.Join(" ", level, type ?? "", msg);
			Trace.WriteLine(finalMessage, category);
		}

		public void Debug(string message) => Write(LogLevel.Debug, message);
		public void Debug(string format, params object[] formatArgs) => Write(LogLevel.Debug, format, formatArgs);
		public void Error(string message) => Write(LogLevel.Error, message);
		public void Error(string format, params object[] formatArgs) => Write(LogLevel.Error, format, formatArgs);
		public void Error(Exception exception, string message) => Write(LogLevel.Error, "{0}: {1}", message, exception);
		/// <summary>
		/// The new logger always starts at Debug level, whatever this logger's level is.
		/// </summary>
		public ILogger ForType<T>() => new TraceLogger(LogLevel.Debug, typeof(T).FullName);
		public void Info(string message) => Write(LogLevel.Info, message);
		public void Info(string format, params object[] formatArgs) => Write(LogLevel.Info, format, formatArgs);
		public void Warning(string message) => Write(LogLevel.Warning, message);
		public void Warning(string format, params object[] formatArgs) => Write(LogLevel.Warning, format, formatArgs);
		public void Warning(Exception exception, string message) => Write(LogLevel.Warning, "{0}: {1}", message, exception);
	}
}
