using JetBrains.Annotations;

namespace DeepL.Utilities.Environment
{
	[PublicAPI]
	public interface IEnvironmentVariableManager
	{
		string? GetEnvironmentVariable(string name);

		/// <summary>
		/// A null value removes the variable.
		/// </summary>
		void SetEnvironmentVariable(string name, string? value);
	}
}
