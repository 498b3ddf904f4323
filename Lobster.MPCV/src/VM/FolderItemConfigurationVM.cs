/*
 * Describes a folder item type by name, with the command run on execute and a list of context-menu
 * commands.
 */
using System.Collections.ObjectModel;

namespace Lobster.MPCV.VM
{
	public class FolderItemConfigurationVM
	{
		public string Typename { get; set; }
		public UICommandVM ExecuteCommand { get; set; }
		public ObservableCollection<UICommandVM> ContextCommands { get; set; }
	}
}
