/*
 * Shared base for file and folder entries of a folder listing. It holds the entry's path and
 * configuration, and guards each detail with its own lock object. Setters store under the lock and
 * raise the change event after releasing it. Subclasses fill in the details in UpdateDetails,
 * which the constructor calls once when a path is given. SetItemName moves the entry to a new name
 * in the same directory after a rename.
 */
using System;
using System.ComponentModel;
using System.Drawing;
using System.IO;

using Lobster.Components;

namespace Lobster.FolderBrowser
{
    public abstract partial class FolderItemModelBase : PathItemModelBase
    {
    }

    public partial class FolderItemModelBase
    {
	protected string pathname { get; private set; }
	protected FolderModelConfiguration configuration { get; private set; }
	/// <summary>
	/// Guards pathname, which both ItemName and Pathname read and SetItemName replaces.
	/// </summary>
	private object itemNameLocker = new object();
	private object fileSizeLocker = new object();
	private object attributesLocker = new object();
	private object creationTimeLocker = new object();
	private object changeTimeLocker = new object();

	// Constructors

	public FolderItemModelBase(string _Pathname, FolderModelConfiguration conf)
	    : base()
	{
	    pathname = _Pathname;
	    configuration = conf;
	    // A null path, as the parameterless FolderFolderModel constructor passes, skips reading
	    // details.
	    if (pathname != null)
		UpdateDetails();
	}
    }

    public partial class FolderItemModelBase
    {
	// Item details

	public override Icon Icon
	{
	    get
	    {
		// The icon is looked up on every read, so after a rename it follows the new path.
		return FileIconManager.Instance
		    .GetIcon(pathname, FileIconManager.IconSize.Small);
	    }
	}

	[DisplayName("File name")]
	public override string ItemName
	{
	    get
	    {
		lock (itemNameLocker)
		    return Path.GetFileName(pathname);
	    }
	}

	internal void SetItemName(string value)
	{
	    lock (itemNameLocker)
	    {
		// Keeps the directory and swaps the last part: renaming to b.txt turns C:\x\a.txt into
		// C:\x\b.txt.
		var dir = Path.GetDirectoryName(pathname);
		dir = Path.Combine(dir, value);
		// An unchanged path returns before any event is raised.
		if (pathname == dir)
		    return;
		pathname = dir;
	    }

	    OnPropertyChanged("ItemName");
	    OnPropertyChanged("Pathname");
	    OnPropertyChanged("Icon");
	}

	[DisplayName("Path name")]
	public override string Pathname
	{
	    get
	    {
		lock (itemNameLocker)
		    return pathname;
	    }
	}

	[DisplayName("Size (Exact)")]
	public long FileSize
	{
	    get
	    {
		lock (fileSizeLocker)
		    return fileSize;
	    }
	    protected set
	    {
		lock (fileSizeLocker)
		{
		    if (fileSize == value)
			return;
		    fileSize = value;
		}

		OnPropertyChanged("FileSize");
	    }
	}

	private long fileSize;

	[PropertyHidden]
	public FileAttributes Attributes
	{
	    get
	    {
		lock (attributesLocker)
		    return attributes;
	    }
	    protected set
	    {
		lock (attributesLocker)
		{
		    if (attributes == value)
			return;
		    attributes = value;
		}

		OnPropertyChanged("Attributes");
		OnPropertyChanged("AttributeString");
	    }
	}

	[PropertyHidden]
	public bool IsVisible
	{
	    get
	    {
		return ((attributes & FileAttributes.Hidden) == 0);
	    }
	}

	private FileAttributes attributes;

	/// <summary>
	/// Adds flag when any bit of cond is set in attributes, with a dash between flags. Callers hold
	/// attributesLocker.
	/// </summary>
	private void append(ref string s, FileAttributes cond, string flag)
	{
	    if ((attributes & cond) != 0)
	    {
		if (s.Length > 0)
		    s = s + "-";
		s = s + flag;
	    }
	}

	[DisplayName("Attributes")]
	public string AttributeString
	{
	    get
	    {
		lock (attributesLocker)
		{
		    // Flags come in this fixed order, so ReadOnly plus Hidden gives RO-HID, and no set
		    // flag gives an empty string.
		    var s = "";

		    append(ref s, FileAttributes.ReadOnly, "RO");
		    append(ref s, FileAttributes.Hidden, "HID");
		    append(ref s, FileAttributes.System, "SYS");
		    append(ref s, FileAttributes.Directory, "DIR");
		    append(ref s, FileAttributes.Archive, "ARC");
		    append(ref s, FileAttributes.Device, "DEV");
		    append(ref s, FileAttributes.Normal, "NRM");
		    append(ref s, FileAttributes.Temporary, "TMP");
		    append(ref s, FileAttributes.SparseFile, "SPARSE");
		    append(ref s, FileAttributes.ReparsePoint, "REPARSE");
		    append(ref s, FileAttributes.Compressed, "CMP");
		    append(ref s, FileAttributes.Offline, "OFF");
		    append(ref s, FileAttributes.NotContentIndexed, "NOINDEX");
		    append(ref s, FileAttributes.Encrypted, "CRYP");

		    return s;
		}
	    }
	}

	[DisplayName("Creation Time")]
	public DateTime CreationTime
	{
	    get
	    {
		lock (creationTimeLocker)
		    return creationTime;
	    }
	    protected set
	    {
		lock (creationTimeLocker)
		{
		    if (creationTime == value)
			return;
		    creationTime = value;
		}

		OnPropertyChanged("CreationTime");
	    }
	}

	[DisplayName("Last Change")]
	public DateTime ChangeTime
	{
	    get
	    {
		lock (changeTimeLocker)
		    return changeTime;
	    }
	    protected set
	    {
		lock (changeTimeLocker)
		{
		    if (changeTime == value)
			return;
		    changeTime = value;
		}

		OnPropertyChanged("ChangeTime");
	    }
	}

	private DateTime creationTime;
	private DateTime changeTime;

	/// <summary>
	/// Refreshes details from the file system. FolderModel also calls it when the watcher reports a
	/// change to the entry.
	/// </summary>
	public abstract void UpdateDetails();

	[PropertyHidden]
	public abstract override string NameID { get; }
    }
}
