using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.Management.Automation;
using System.Threading;
using Lobster.Components.PowerShell;

namespace Lobster.PowerShell
{
  /// <summary>
  /// Represents a AsyncShellScript to execute
  /// </summary>
  [Export(typeof(IShellScript))]
  public class AsyncShellScript : ShellScriptBase
  {
    private SynchronizationContext syncContext;

    /// <summary>
    /// Event raised when the operation is completed
    /// </summary>
    public override event Action<IShellScript> OperationCompleted;

    private Collection<object> internalResults = new Collection<object>();

    /// <summary>
    /// Initializes a new instance of the AsyncShellScript class
    /// </summary>
    public AsyncShellScript()
    {
      // The context is captured at construction, so the completion event goes back to the thread
      // that created the instance, or to the thread pool when that thread has none.
      this.syncContext = SynchronizationContext.Current ?? new SynchronizationContext();
    }

    /// <summary>
    /// Runs the AsyncShellScript
    /// </summary>
    /// <returns>True if successful</returns>
    public override bool Run()
    {
      try
      {
        if(!this.IsValid)
          return false;

        this.Pipeline.Input.Close();
        // Results is set here to an empty collection, and callers see output only once it is
        // replaced when the pipeline ends.
        this.Results = new Collection<object>();

        // The handler is attached before InvokeAsync so no output can arrive unobserved.
        this.Pipeline.Output.DataReady += this.Output_DataReady;
        this.Pipeline.InvokeAsync();
      }
      catch(Exception ex)
      {
        this.ValidityMessage = "Error in AsyncShellScript.Run: " + ex.ToString();
        this.IsValid = false;
      }

      // True only means the script started, and completion and output come later through
      // OperationCompleted.
      return this.IsValid;
    }

    private void Output_DataReady(object sender, EventArgs e)
    {
      // This reads whatever is buffered without waiting, so one run can deliver output over
      // several calls.
      var output = this.Pipeline.Output.NonBlockingRead();

      foreach(PSObject pOut in output)
      {
        this.internalResults.Add(pOut.ImmediateBaseObject);
      }

      // Handle the finish
      if(this.Pipeline.Output.EndOfPipeline)
      {
        // This is swapped in only at the end, so Results never shows a partial set.
        this.Results = this.internalResults;
        this.Runspace.Close();

        // Send this back to the UI thread
        this.syncContext.Post(o => { this.OperationCompleted?.Invoke(this); }, this);
      }
    }

    /// <summary>
    /// The type of ShellScript to run
    /// </summary>
    public override ShellScriptType Type => ShellScriptType.Asynchronous;

    /// <summary>
    /// Clones the current object
    /// </summary>
    /// <returns>A clone of the current object</returns>
    public override object Clone()
    {
      return new AsyncShellScript();
    }
  }
}
