using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Management.Automation;
using Lobster.Components.PowerShell;

namespace Lobster.PowerShell
{
  /// <summary>
  /// Represents a ShellScript to execute
  /// </summary>
  [Export(typeof(IShellScript))]
  public class ShellScript : ShellScriptBase
  {
    /// <summary>
    /// Event raised when the operation is completed
    /// </summary>
    public override event Action<IShellScript> OperationCompleted;

    /// <summary>
    /// Initializes a new instance of the ShellScript class
    /// </summary>
    public ShellScript()
    {
    }

    /// <summary>
    /// Runs the ShellScript
    /// </summary>
    /// <returns>True if successful</returns>
    public override bool Run()
    {
      try
      {
        if(!this.IsValid)
          return false;

        // Closing input first tells the script its piped input has ended, and without it a script
        // reading input would not finish.
        this.Pipeline.Input.Close();
        // This blocks until the script ends, and errors that stop the pipeline throw into the
        // catch below.
        var output = this.Pipeline.Invoke();
        this.Results = new Collection<object>();

        foreach(PSObject pOut in output)
        {
          // Each result is stored without its PowerShell wrapper, for example a string comes back
          // as a plain string.
          this.Results.Add(pOut.ImmediateBaseObject);
        }

        // The runspace is closed after one run, so an instance cannot run twice and Clone is the
        // way to get a fresh one.
        this.Runspace.Close();
        // The event is raised on the calling thread before Run returns, but not when the run
        // failed.
        this.OperationCompleted?.Invoke(this);
      }
      catch(Exception ex)
      {
        this.ValidityMessage = "Error in ShellScript.Run: " + ex.ToString();
        this.IsValid = false;
      }
      finally
      {
        // A failed run, or one refused as invalid, releases the runspace too; closing twice is
        // harmless.
        this.Runspace?.Close();
      }

      return this.IsValid;
    }

    /// <summary>
    /// The type of ShellScript to run
    /// </summary>
    public override ShellScriptType Type => ShellScriptType.Synchronous;

    /// <summary>
    /// Clones the current object
    /// </summary>
    /// <returns>A clone of the current object</returns>
    public override object Clone()
    {
      return new ShellScript();
    }
  }
}
