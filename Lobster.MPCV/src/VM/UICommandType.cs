/*
 * Names where a UI command can appear: a context menu or a toolbar.
 */
using Lobster.Components.PowerShell;
using Lobster.MPCV.Util;
using Lobster.MVVM.VM;
using System.Xml.Serialization;

namespace Lobster.MPCV.VM
{
	public enum UICommandType : int
	{
		ContextMenu,
		Toolbar,
	}
}
