/*
 * Contract for a script object: inputs and parameters are added, a script is loaded from a file,
 * Run executes it and Results exposes output. Type names the kind so ShellScriptFactory can pick a
 * prototype, and ICloneable lets it copy one.
 */
using System;
using System.Collections.ObjectModel;

namespace Lobster.Components.PowerShell
{
    public enum ShellScriptType
    {
        NullShellScript,
        Synchronous,
        Asynchronous
    }
    /// <summary>
    /// </summary>
    public interface IShellScript : IValidityProvider, ICloneable
    {
        /// <summary>
        /// </summary>
        void AddInput(Object value);

        /// <summary>
        /// </summary>
        void AddParameter(string name, object value);

        /// <summary>
        /// </summary>
        bool AddScriptFromFile(string pathName);

        /// <summary>
        /// </summary>
        /// <returns></returns>
        bool Run();

        Collection<object> Results { get; }

        ShellScriptType Type { get; }

        event Action<IShellScript> OperationCompleted;
    }
}
