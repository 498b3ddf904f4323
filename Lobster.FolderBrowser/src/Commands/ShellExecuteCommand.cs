/*
 * Starts a program or document through the Windows shell, taking the working directory, command
 * and arguments from one parameter string; exceptions from parsing or starting are ignored.
 */
using System;
using System.Diagnostics;
using System.Windows;

using Lobster.Components;

using Lobster.FolderBrowser.Bookmarks;

using System.ComponentModel.Composition;

namespace Lobster.FolderBrowser.Commands
{
    [Export(typeof(IFolderBrowserCommand))]
    public class ShellExecuteCommand : IFolderBrowserCommand
    {
	public string NameID { get { return "Shell"; } }

	public void Execute(string parameters, GlobalConfiguration configuration)
	{
	    try
	    {
		// The parameters string holds a working directory, then a command, then the rest as
		// arguments.
		var workingDir = Utils.ExtractParameterSegment(ref parameters);
		// Each call consumes its segment from parameters by ref, so the working directory must be
		// read before the command.
		var command = Utils.ExtractParameterSegment(ref parameters);
		var parm = parameters.Trim();

		// Disposing the Process only releases its handle; the started program keeps running.
		using (var process = new Process()
		{
		    StartInfo = new ProcessStartInfo(command)
		    {
			WorkingDirectory = workingDir,
			FileName = command,
			Arguments = parm,
			UseShellExecute = true,
		    }
		})
		    process.Start();
	    }
	    catch (Exception)
	    {
	    }
	}
    }
}
