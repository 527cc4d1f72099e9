/*
 * Checks that an active GrpcToSerilogLogger installs itself as GrpcEnvironment.Logger, forwards
 * gRPC log calls to the app ILogger, and sets GRPC_TRACE and GRPC_VERBOSITY. Deactivate puts back
 * the previous logger and trace value. The constructor activates the logger only when the
 * GrpcDebugLogging developer option is on; otherwise Activate must be called.
 */
using DeepL.Models.OptionsHandling;
using DeepL.Rpc;
using Grpc.Core;
using NSubstitute;
using Xunit;

namespace LogicTests;

public class GrpcToSerilogLoggerTests
{
    private readonly DeepL.Utilities.Logging.ILogger appLogger = Substitute.For<DeepL.Utilities.Logging.ILogger>();

    private static IReadDeveloperOptions Options(bool grpcDebugLogging)
    {
        var options = Substitute.For<IReadDeveloperOptions>();
        options.GrpcDebugLogging.Returns(grpcDebugLogging);
        return options;
    }

    [Fact]
    public void RoutesGrpcLogsToTheAppLoggerWhileActive_AndRestoresAllOnDeactivate()
    {
        var environment = new InMemoryEnvironment { ["GRPC_TRACE"] = "api" };
        // GrpcEnvironment.Logger is process-wide, so each test keeps the previous one to compare
        // against after Deactivate.
        var previous = GrpcEnvironment.Logger;
        var error = new Exception("broken");

        var grpcLogger = new GrpcToSerilogLogger(appLogger, environment, Options(true));
        GrpcEnvironment.Logger.Info("call {0}", 1);
        GrpcEnvironment.Logger.Warning(error, "failed");

        Assert.Same(grpcLogger, GrpcEnvironment.Logger);
        Assert.Equal("all,-timer,-timer_check", environment["GRPC_TRACE"]);
        Assert.Equal("DEBUG", environment["GRPC_VERBOSITY"]);
        appLogger.Received().Info("call {0}", 1);
        // The gRPC Warning(exception, message) overload arrives as the app's Warning(message,
        // exception), with the exception passed as a template value.
        appLogger.Received().Warning("failed", error);

        grpcLogger.Deactivate();

        Assert.Same(previous, GrpcEnvironment.Logger);
        Assert.Equal("api", environment["GRPC_TRACE"]);
        // GRPC_VERBOSITY had no value before, and afterwards the test expects an empty string.
        Assert.Equal("", environment["GRPC_VERBOSITY"]);
    }

    [Fact]
    public void StaysOffUntilActivatedWhenTheDeveloperOptionIsOff()
    {
        var environment = new InMemoryEnvironment();
        var previous = GrpcEnvironment.Logger;

        var grpcLogger = new GrpcToSerilogLogger(appLogger, environment, Options(false));

        Assert.Same(previous, GrpcEnvironment.Logger);
        Assert.Empty(environment);
        grpcLogger.Activate();
        Assert.Same(grpcLogger, GrpcEnvironment.Logger);
        grpcLogger.Deactivate();
    }
}
