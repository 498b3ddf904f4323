/*
 * Tests the scripts that ShellScriptFactory.Create returns for each ShellScriptType. Inputs,
 * parameters and a script file are added first, and then Run starts the script. The synchronous
 * kind has its results and has raised OperationCompleted by the time Run returns; the asynchronous
 * kind raises OperationCompleted later. A missing file makes the script invalid, and the
 * NullShellScript type gives a script that does nothing.
 */
using System;
using System.IO;
using System.Linq;
using System.Threading;
using Lobster.Components.PowerShell;
using Xunit;

namespace Lobster.Tests
{
    /// <summary>
    /// The PowerShell plug-in as the program reaches it: ShellScriptFactory loads Lobster.Powershell.dll by MEF.
    /// </summary>
    public class PowerShellTests : IDisposable
    {
        /// <summary>
        /// One directory per test instance, deleted with its contents in Dispose.
        /// </summary>
        readonly string dir = Directory.CreateDirectory(Path.Combine(Path.GetTempPath(), "lobster-ps-" + Guid.NewGuid())).FullName;

        public void Dispose() { Directory.Delete(dir, true); }

        /// <summary>
        /// Each call overwrites script.ps1 in the test's directory and returns its path.
        /// </summary>
        string Script(string text)
        {
            var path = Path.Combine(dir, "script.ps1");
            File.WriteAllText(path, text);
            return path;
        }

        [Fact]
        public void SynchronousScriptReturnsItsOutputForInputsAndVariables()
        {
            var script = new ShellScriptFactory().Create(ShellScriptType.Synchronous);
            Assert.Equal(ShellScriptType.Synchronous, script.Type);
            IShellScript completed = null;
            script.OperationCompleted += s => completed = s;

            script.AddInput("a");
            script.AddInput("b");
            script.AddParameter("prefix", "x-");
            // The inputs a and b flow through $input, and the parameter is seen as $prefix, so the
            // output is x-a and x-b.
            Assert.True(script.AddScriptFromFile(Script("$input | ForEach-Object { \"$prefix$_\" }")));

            // If Run fails, ValidityMessage becomes the failure text.
            Assert.True(script.Run(), script.ValidityMessage);
            Assert.Equal(new object[] { "x-a", "x-b" }, script.Results.ToArray());
            Assert.Same(script, completed);
        }

        [Fact]
        public void AsynchronousScriptCompletesLaterWithItsResults()
        {
            var script = new ShellScriptFactory().Create(ShellScriptType.Asynchronous);
            Assert.Equal(ShellScriptType.Asynchronous, script.Type);
            var done = new ManualResetEventSlim();
            object[] results = null;
            // The results are copied inside the handler, and the event is then set so the test
            // thread can go on.
            script.OperationCompleted += s => { results = s.Results.ToArray(); done.Set(); };

            // The input 2 times 21 gives the single result 42.
            script.AddInput(2);
            script.AddScriptFromFile(Script("$input | ForEach-Object { $_ * 21 }"));

            Assert.True(script.Run(), script.ValidityMessage);
            Assert.True(done.Wait(TimeSpan.FromSeconds(60)), "OperationCompleted was not raised");
            Assert.Equal(new object[] { 42 }, results);
        }

        [Fact]
        public void MissingScriptFileMakesTheScriptInvalid()
        {
            var script = new ShellScriptFactory().Create(ShellScriptType.Synchronous);

            // A missing file makes AddScriptFromFile return false, and that marks the script
            // invalid with a message naming the call; Run then refuses.
            Assert.False(script.AddScriptFromFile(Path.Combine(dir, "missing.ps1")));
            Assert.False(script.IsValid);
            Assert.Contains("AddScriptFromFile", script.ValidityMessage);
            Assert.False(script.Run());
        }

        [Fact]
        public void TypeWithoutPlugInGivesTheDoNothingScript()
        {
            // Run succeeds on this script and gives no results.
            var script = new ShellScriptFactory().Create(ShellScriptType.NullShellScript);

            Assert.IsType<NullShellScript>(script);
            Assert.True(script.Run());
            Assert.Empty(script.Results);
        }
    }
}
