/*
 * Tests that TraceLogger writes to System.Diagnostics.Trace, capturing output through a temporary
 * text listener.
 */
using System.Diagnostics;
using DeepL.Rpc.Channel;
using Grpc.Core.Logging;
using Xunit;

namespace LogicTests;

public class TraceLoggerTests
{
    [Fact]
    public void WritesLevelTypeAndTextInCategoryGrpc_DroppingLowerLevels()
    {
        var text = new StringWriter();
        var listener = new TextWriterTraceListener(text);
        // The listener list is process-wide, so the finally block removes it even when logging
        // throws.
        Trace.Listeners.Add(listener);
        try
        {
            var logger = new TraceLogger(LogLevel.Info, "Some.Type");
            logger.Debug("dropped {0}", 1);
            logger.Warning("count {0}", 2);
            // Braces without arguments must come out literally.
            logger.Info("{not a format}");
            // The child's Debug line is expected, so the Info minimum does not carry over through
            // ForType.
            logger.ForType<TraceLoggerTests>().Debug("child");
            listener.Flush();
        }
        finally
        {
            Trace.Listeners.Remove(listener);
        }

        Assert.Equal(
            ["GRPC: Warning Some.Type count 2", "GRPC: Info Some.Type {not a format}", "GRPC: Debug LogicTests.TraceLoggerTests child"],
            text.ToString().Split(Environment.NewLine, StringSplitOptions.RemoveEmptyEntries));
    }
}
