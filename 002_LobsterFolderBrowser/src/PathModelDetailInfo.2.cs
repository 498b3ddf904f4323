using System;

namespace Lobster.FolderBrowser
{
    /// <summary>
    /// Marks a property that the detail reader never turns into a column.
    /// </summary>
    internal class PropertyHiddenAttribute : Attribute
    {
	public PropertyHiddenAttribute()
	    : base()
	{
	}
    }

    /// <summary>
    /// Keeps a property's column available but switched off at first.
    /// </summary>
    internal class PropertyHiddenByDefaultAttribute : Attribute
    {
	public PropertyHiddenByDefaultAttribute()
	    : base()
	{
	}
    }
}
