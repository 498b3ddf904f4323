using System;
using System.Collections.ObjectModel;
using System.ComponentModel.Composition;
using System.IO;
using System.Management.Automation.Runspaces;
using Lobster.Components.PowerShell;

namespace Lobster.PowerShell
{
  /// <summary>
  /// Represents a ShellScriptBase to execute
  /// </summary>
  [Export(typeof(IShellScript))]
  public abstract class ShellScriptBase : IShellScript
  {
    #region IShellScript members

    /// <summary>
    /// Event raised when the operation is completed
    /// </summary>
    public abstract event Action<IShellScript> OperationCompleted;

    /// <summary>
    /// Runs the shell script
    /// </summary>
    /// <returns>True if successful</returns>
    public abstract bool Run();

    /// <summary>
    /// The type of ShellScript to run
    /// </summary>
    public abstract ShellScriptType Type { get; }

    /// <summary>
    /// Clones the current object
    /// </summary>
    /// <returns>A clone of the current object</returns>
    public abstract object Clone();

    #endregion

    #region Protected functions

    /// <summary>
    /// Gets the Runspace the pipeline runs in
    /// </summary>
    protected Runspace Runspace { get; private set; }

    /// <summary>
    /// Gets or sets the Pipeline to execute
    /// </summary>
    protected Pipeline Pipeline { get; private set; }

    #endregion

    /// <summary>
    /// Initializes a new instance of the ShellScript class
    /// </summary>
    public ShellScriptBase()
    {
      // Every failure here is caught and recorded rather than thrown, so a half-built instance
      // stays constructible and all later calls see IsValid false and do nothing.
      try
      {
        // Results stays null until Run succeeds, so a null value means no run has completed.
        this.Results = null;
        this.Runspace = RunspaceFactory.CreateRunspace();
        // The runspace must be open before SetVariable in AddParameter can reach its session
        // state.
        this.Runspace.Open();
        this.Pipeline = this.Runspace.CreatePipeline();
        this.IsValid = true;
      }
      catch(Exception ex)
      {
        this.ValidityMessage = "Error in ShellScriptBase.Ctor: " + ex.ToString();
        this.IsValid = false;
      }
    }

    /// <summary>
    /// Gets the values
    /// </summary>
    public Collection<object> Results { get; protected set; }

    /// <summary>
    /// Gets if this Workflow is valid
    /// </summary>
    public bool IsValid { get; protected set; }

    /// <summary>
    /// Gets the validity message
    /// </summary>
    public string ValidityMessage { get; protected set; }

    /// <summary>
    /// Adds a parameter to the pipeline
    /// </summary>
    /// <param name="name">The name of the parameter</param>
    /// <param name="value">The value</param>
    public void AddParameter(string name, object value)
    {
      try
      {
        // Once invalid, the instance ignores further input so the first error message is kept.
        if(!this.IsValid)
          return;

        // Parameters become session variables read by name inside the script, not command
        // arguments, and a repeated name replaces the earlier value.
        this.Runspace.SessionStateProxy.SetVariable(name, value);
      }
      catch(Exception ex)
      {
        this.ValidityMessage = "Error in ShellScriptBase.AddParameter: " + ex.ToString();
        this.IsValid = false;
      }
    }

    /// <summary>
    /// Adds an input value to the pipeline
    /// </summary>
    /// <param name="value">The value</param>
    public void AddInput(object value)
    {
      try
      {
        if(!this.IsValid)
          return;

        // Input can only be written before Run closes the input stream, and after that the write
        // throws and marks the instance invalid.
        this.Pipeline.Input.Write(value);
      }
      catch(Exception ex)
      {
        this.ValidityMessage = "Error in ShellScriptBase.AddInput: " + ex.ToString();
        this.IsValid = false;
      }
    }

    /// <summary>
    /// Adds a ShellScriptBase file to load
    /// </summary>
    /// <param name="pathName">The path to load</param>
    /// <returns>True if successful</returns>
    public bool AddScriptFromFile(string pathName)
    {
      try
      {
        if(!this.IsValid)
          return false;

        // The whole file text is added as one script command, and several files are added in call
        // order.
        var text = File.ReadAllText(pathName);
        this.Pipeline.Commands.AddScript(text);
      }
      catch(Exception ex)
      {
        // A missing or unreadable file lands here too and makes the instance unusable, so later
        // files are skipped.
        this.ValidityMessage = "Error in ShellScriptBase.AddScriptFromFile: " + ex.ToString();
        this.IsValid = false;
      }

      return this.IsValid;
    }
  }
}
