/*
 * Defines an enumeration with two filter kinds, Regex and Pathname.
 */
using Lobster.Components;

namespace Lobster.FolderBrowser.Bookmarks
{
	public enum FilterType
	{
		Regex,
		Pathname
	}
}
