/*
 * Builds the list of detail columns for a configuration by reflecting over the public readable
 * properties of its item model type. Each column gets a title, a display kind chosen from the
 * property type, and a default visibility taken from attributes.
 */
using System;
using System.Collections.Generic;
using System.ComponentModel;

namespace Lobster.FolderBrowser
{
    public enum PathModelDetailType
    {
	Unknown,
	Default,
	MemSize,
	Bookmark
    }

    public class PathModelDetailInfo
    {
	public PathModelDetailInfo()
	    : base()
	{
	    Type = PathModelDetailType.Unknown;
	    EnabledByDefault = true;
	}

	public string Title { get; set; }
	public PathModelDetailType Type { get; set; }
	public string PropertyName { get; set; }
	public bool EnabledByDefault { get; set; }
    }

    public class PathModelDetailReader
    {
	public List<PathModelDetailInfo> Read(IPathModelConfiguration conf)
	{
	    var infos = new List<PathModelDetailInfo>();

	    var itemModelType = conf.ItemModelType;

	    foreach (var p in itemModelType.GetProperties())
	    {
		if (!p.CanRead)
		    continue;

		var title = p.Name;
		bool hide = false;
		bool enabled = true;

		// DisplayName sets the title, and PropertyHidden drops the property.
		// PropertyHiddenByDefault keeps the property but starts it switched off.
		foreach (var a in p.GetCustomAttributes(false))
		{
		    if (a.GetType() == typeof(DisplayNameAttribute))
		    {
			title = ((DisplayNameAttribute)a).DisplayName;
		    }
		    if (a.GetType() == typeof(PropertyHiddenAttribute))
		    {
			hide = true;
		    }
		    if (a.GetType() == typeof(PropertyHiddenByDefaultAttribute))
		    {
			enabled = false;
		    }
		}

		if (hide)
		    continue;
		
		var info = new PathModelDetailInfo();

		info.Title = title;
		// Pathname is always off by default.
		if (p.Name == "Pathname")
		    enabled = false;
		info.EnabledByDefault = enabled;
		info.PropertyName = p.Name;

		// DateTime and string give Default, long gives MemSize and the bookmark collection gives
		// Bookmark; any other type stays Unknown and is skipped. For DriveModel, SizeTotal becomes
		// a MemSize column titled Total Size, while Icon is dropped.
		if (p.PropertyType == typeof(DateTime))
		{
		    info.Type = PathModelDetailType.Default;
		}
		if (p.PropertyType == typeof(string))
		{
		    info.Type = PathModelDetailType.Default;
		}
		if (p.PropertyType == typeof(long))
		{
		    info.Type = PathModelDetailType.MemSize;
		}
		if (p.PropertyType == typeof(System.Collections.ObjectModel.ReadOnlyObservableCollection<Bookmarks.Bookmark>))
		{
		    info.Type = PathModelDetailType.Bookmark;
		}

		if (info.Type == PathModelDetailType.Unknown)
		    continue;

		infos.Add(info);
	    }

	    return infos;
	}
    }

    internal class PropertyHiddenAttribute : Attribute
    {
	public PropertyHiddenAttribute()
	    : base()
	{
	}
    }

    internal class PropertyHiddenByDefaultAttribute : Attribute
    {
	public PropertyHiddenByDefaultAttribute()
	    : base()
	{
	}
    }
}
