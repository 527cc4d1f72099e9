using DeepL.Utilities.Environment;

namespace LogicTests;

/// <summary>
/// Environment variables in a dictionary, so no test touches the process's own.
/// </summary>
internal sealed class InMemoryEnvironment : Dictionary<string, string>, IEnvironmentVariableManager
{
    public string? GetEnvironmentVariable(string name) => TryGetValue(name, out var value) ? value : null;

    public void SetEnvironmentVariable(string name, string? value)
    {
        if (value is null)
            Remove(name);
        else
            this[name] = value;
    }
}
