/*
 * Points gRPC at the user's proxy by writing the proxy server string into the http_proxy or
 * https_proxy environment variable, chosen by the configured scheme. Dispose puts that variable
 * back to its earlier value. When the proxy settings are not applicable, no variable is read or
 * written.
 */
using System;
using DeepL.Models.OptionsHandling;
using DeepL.Utilities.Environment;
using DeepL.Utilities.Logging;

namespace DeepL.Rpc;

/// <summary>
/// More information on https://grpc.github.io/grpc/core/md_doc_environment_variables.html
/// Ruled out other solutions
/// DefaultProxyFactory is currently unsupported: https://github.com/grpc/grpc/issues/29431
/// LaunchConfiguration does not support it as well
/// </summary>
internal class GrpcProxyInitializer : IGrpcProxyInitializer
{
    internal const string grpcHttpProxyEnvironmentVariableName = "http_proxy";
    internal const string grpcHttpsProxyEnvironmentVariableName = "https_proxy";

    /// <summary>
    /// Empty when no proxy was applied; Dispose treats the empty value as the signal to do nothing.
    /// </summary>
    private readonly string usedEnvironmentVariable;
    private readonly string? previousEnvironmentVariableValue;
    private readonly IEnvironmentVariableManager environmentVariableManager;

    public GrpcProxyInitializer(
        IUserProxyHandling userProxyHandling,
        IEnvironmentVariableManager environmentVariableManager,
        ILogger logger)
    {
        this.environmentVariableManager = environmentVariableManager;
        if (userProxyHandling.AreSettingsApplyable())
        {
            // Any scheme other than Http or Https throws ArgumentException before any environment
            // variable is read or written.
            usedEnvironmentVariable = userProxyHandling.ProtocolScheme switch
            {
                ProxyProtocolScheme.Http => grpcHttpProxyEnvironmentVariableName,
                ProxyProtocolScheme.Https => grpcHttpsProxyEnvironmentVariableName,
                _ => throw new ArgumentException($"Unknown proxy scheme '{userProxyHandling.ProtocolScheme}")
            };
            var userProxyServerString = userProxyHandling.BuildProxyServerString(true);
            logger.Info("Using proxyserver for grpc '{ProxyServer}'", userProxyServerString);

            // Captured before the overwrite so Dispose can restore it; this value is null when the
            // variable was unset.
            previousEnvironmentVariableValue =
                this.environmentVariableManager.GetEnvironmentVariable(usedEnvironmentVariable);

            this.environmentVariableManager.SetEnvironmentVariable(usedEnvironmentVariable, userProxyServerString);
        }
        else
        {
            usedEnvironmentVariable = string.Empty;
            logger.Info("Proxyserver for grpc not in use");
        }
    }

    public void Dispose()
    {
        if (!string.IsNullOrEmpty(usedEnvironmentVariable))
        {
            // Writes back the saved value, which may be null.
            environmentVariableManager.SetEnvironmentVariable(usedEnvironmentVariable,
                previousEnvironmentVariableValue);
        }
    }
}
