/*
 * Creates FolderModels for existing directories. CanNavigate or CanNavigateUp must succeed first,
 * because they store the path that CreatePathModel uses.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;

namespace Lobster.FolderBrowser
{
    [Export(typeof(IPathModelCreator))]
    internal class FolderModelCreator : PathModelCreatorBase
    {
	private string resultingPath;

	// PathModelCreatorBase

	public override IPathModel CreatePathModel()
	{
	    return new FolderModel(
		resultingPath, 
		(FolderModelConfiguration)this.Configuration);
	}

	private bool SupportsPath(string path)
	{
	    if (!Directory.Exists(path))
		return false;
	    return true;
	}

	public override bool CanNavigate(string offsetPath, string path)
	{
	    // Tries the path as given, then joined to offsetPath. An exception from either attempt,
	    // such as an invalid path, just moves on to the next.
	    for (int i_method = 0; i_method < 2; i_method++)
	    {
		try
		{
		    string candidate;
		    if (i_method == 0)
			candidate = path;
		    else
			candidate = System.IO.Path.Combine(offsetPath, path);

		    if (SupportsPath(candidate))
		    {
			this.resultingPath = candidate;
			return true;
		    }
		}
		catch (Exception)
		{
		}
	    }

	    resultingPath = "";
	    return false;
	}

	public override bool CanNavigateUp(string offsetPath)
	{
	    if (!SupportsPath(offsetPath))
		return false;

	    // A root such as C:\ has no parent, so navigating up fails there.
	    var dirInfo = Directory.GetParent(offsetPath);
	    if (dirInfo != null)
	    {
		resultingPath = dirInfo.FullName;
		return true;
	    }

	    resultingPath = "";
	    return false;
	}

	// ICloneable

	public override object Clone()
	{
	    // The clone starts without a configuration or a stored path.
	    return new FolderModelCreator();
	}
    }
}
