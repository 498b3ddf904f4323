/*
 * Describes a folder entry. UpdateDetails copies attributes and times from the file system. When
 * the configuration asks for folder sizes, it also sums the folder tree on a background task and
 * stores the result in FileSize.
 */
using System;
using System.ComponentModel.Composition;
using System.IO;
using System.Threading.Tasks;

namespace Lobster.FolderBrowser
{
    [Export(typeof(IPathItemModel))]
    public class FolderFolderModel : FolderItemModelBase
    {
	public FolderFolderModel()
	    : base(null, null)
	{
	}

	public FolderFolderModel(string _Pathname, FolderModelConfiguration conf)
	    : base(_Pathname, conf)
	{
	}

	// Item details
	
	public override void UpdateDetails()
	{
	    // A folder removed or renamed since it was listed keeps its earlier details, as a file does.
	    if (!Directory.Exists(pathname))
		return;

	    // long.MinValue marks the size as not yet known until the background sum, if any, stores a
	    // value.
	    FileSize = long.MinValue;

	    var dirInfo = new DirectoryInfo(pathname);
	    Attributes = dirInfo.Attributes;
	    CreationTime = dirInfo.CreationTime;
	    ChangeTime = dirInfo.LastWriteTime;

	    if (configuration != null && configuration.CalculateFolderSizes)
	    {
		new Task(new Action(() =>
		{
		    var size_ = GetFolderSize(pathname);
		    // A partial sum is stored negated, and an empty partial one as long.MaxValue. For
		    // example, 500 bytes with an unreadable subfolder gives -500.
		    var size = (!size_.Item2) ? size_.Item1 : -size_.Item1;
		    if (size_.Item1 == 0 && size_.Item2)
			size = long.MaxValue;
		    FileSize = size;
		})).Start();
	    }
	}

	/// <summary>
	/// Sums file lengths recursively. The flag is true when any folder was missing or could not be
	/// listed, and such folders add nothing to the sum.
	/// </summary>
	private static Tuple<long, bool> GetFolderSize(string folder)
	{
	    long size = 0;
	    bool incomplete = false;

	    try
	    {
		if (!Directory.Exists(folder))
		    return new Tuple<long, bool>(0, true);

		try
		{
		    foreach (var f in Directory.GetFiles(folder))
		    {
			if (File.Exists(f))
			{
			    var info = new FileInfo(f);
			    size += info.Length;
			}
		    }
		    foreach (var d in Directory.GetDirectories(folder))
		    {
			var size_ = GetFolderSize(d);
			size += size_.Item1;
			incomplete = incomplete || size_.Item2;
		    }
		}
		catch (Exception)
		{
		    incomplete = true;
		}
	    }
	    catch (Exception)
	    {
		incomplete = true;
	    }

	    return new Tuple<long, bool>(size, incomplete);
	}

	// PathModelItemBase overrides

	public override string NameID
	{
	    get
	    {
		return "Folder";
	    }
	}
    }
}
