using Lobster.Components;

namespace Lobster.FolderBrowser.Commands
{
	/// <summary>
	/// A folder-browser command, identified by a language-tree key and run with a raw parameter
	/// string plus the global configuration.
	/// </summary>
	public interface IFolderBrowserCommand
	{
    	/// <summary>
    	/// The ID of the command within the language tree.
    	/// </summary>
		string NameID
		{
			get;
		}

    	/// <summary>
    	/// Execute this command with the specified parameters.
    	/// </summary>
    	/// <param name="parameters">The parameters.</param>
    	/// <param name="configuration">The global configuration.</param>
        void Execute(string parameters, GlobalConfiguration configuration);
	}
}
