/*
 * Routes gRPC's internal logging into the application logger and can switch gRPC debug tracing on
 * and off. Before changing anything, the constructor records the current GRPC_TRACE and
 * GRPC_VERBOSITY values and the current gRPC logger. It then calls Activate when the developer
 * option for gRPC debug logging is set. Activate writes the tracing variables and installs this
 * instance as the gRPC logger; Deactivate and Dispose restore the recorded state. Every logging
 * method forwards to the wrapped logger.
 */
using System;
using Grpc.Core;
using Grpc.Core.Logging;
using DeepL.Models.OptionsHandling;
using DeepL.Utilities.Environment;

namespace DeepL.Rpc;

internal class GrpcToSerilogLogger : ILogger, IGrpcLogger
{
    private readonly Utilities.Logging.ILogger logger;
    private readonly IEnvironmentVariableManager environmentVariableManager;
    private readonly string oldTrace;
    private readonly string oldVerbosity;
    private readonly Grpc.Core.Logging.ILogger? oldLogger;

    public GrpcToSerilogLogger(
        Utilities.Logging.ILogger logger,
        IEnvironmentVariableManager environmentVariableManager,
        IReadDeveloperOptions developerOptionsHandling)
    {
        this.logger = logger;
        this.environmentVariableManager = environmentVariableManager;
        // An unset variable is recorded as an empty string, so Deactivate later writes back an
        // empty value instead of removing the variable.
        oldTrace = this.environmentVariableManager.GetEnvironmentVariable("GRPC_TRACE") ?? string.Empty;
        oldVerbosity = this.environmentVariableManager.GetEnvironmentVariable("GRPC_VERBOSITY") ?? string.Empty;
        oldLogger = GrpcEnvironment.Logger;
        if (developerOptionsHandling.GrpcDebugLogging)
            Activate();
    }

    public void Activate()
    {
        // https://grpc.github.io/grpc/core/md_doc_environment_variables.html
        environmentVariableManager.SetEnvironmentVariable("GRPC_TRACE", "all,-timer,-timer_check");
        environmentVariableManager.SetEnvironmentVariable("GRPC_VERBOSITY", "DEBUG");

        GrpcEnvironment.SetLogger(this);
    }

    public void Deactivate()
    {
        environmentVariableManager.SetEnvironmentVariable("GRPC_TRACE", oldTrace);
        environmentVariableManager.SetEnvironmentVariable("GRPC_VERBOSITY", oldVerbosity);
        // When no gRPC logger was recorded at construction, this instance stays registered with
        // gRPC after deactivation.
        if (oldLogger != null)
            GrpcEnvironment.SetLogger(oldLogger);
    }

    /// <summary>
    /// Every type shares this single instance, so the requested type does not appear in the output.
    /// </summary>
    public ILogger ForType<T>() => this;

    public void Debug(string message) => logger.Debug(message);

    public void Debug(string format, params object[] formatArgs) => logger.Debug(format, formatArgs);

    public void Info(string message) => logger.Info(message);

    public void Info(string format, params object[] formatArgs) => logger.Info(format, formatArgs);

    public void Warning(string message) => logger.Warning(message);

    public void Warning(string format, params object[] formatArgs) => logger.Warning(format, formatArgs);

    /// <summary>
    /// The exception is passed as a format argument following the message.
    /// </summary>
    public void Warning(Exception exception, string message) => logger.Warning(message, exception);

    public void Error(string message) => logger.Error(message);

    public void Error(string format, params object[] formatArgs) => logger.Error(format, formatArgs);

    public void Error(Exception exception, string message) => logger.Error(message, exception);

    public void Dispose()
    {
        Deactivate();
    }
}
