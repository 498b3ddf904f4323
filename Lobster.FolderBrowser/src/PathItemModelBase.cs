/*
 * Base for every item in a path listing. It keeps a bookmark list exposed read-only, leaves icon,
 * name, path and type to subclasses, and lets a visitor reach each item through Accept.
 */
using System.ComponentModel;
using System.Drawing;
using System.Threading;

using Lobster.FolderBrowser.Bookmarks;
using Lobster.Components;

namespace Lobster.FolderBrowser
{
    public abstract partial class PathItemModelBase : 
	ChangeNotifyingObject, IPathItemModel, INotifyPropertyChanged
    {
	public PathItemModelBase()
	    : base()
	{
	    // Only this assembly edits bookmarks, through AccessibleBookmarks; Bookmarks is a
	    // read-only view that reflects those edits.
	    AccessibleBookmarks = new System.Collections.ObjectModel.
		ObservableCollection<Lobster.FolderBrowser.Bookmarks.Bookmark>();

	    Bookmarks = new System.Collections.ObjectModel.
		ReadOnlyObservableCollection<Lobster.FolderBrowser.Bookmarks.Bookmark>(
		    AccessibleBookmarks);
	    
	    // Captures the creating thread's context. FolderModel replaces it when items join or leave
	    // its list.
	    SynchronizationContext = SynchronizationContext.Current;
	}

	[DisplayName("Mark")]
	public System.Collections.ObjectModel.
	    ReadOnlyObservableCollection<Lobster.FolderBrowser.Bookmarks.Bookmark>
	    Bookmarks { get; private set; }

	internal System.Collections.ObjectModel.
	    ObservableCollection<Lobster.FolderBrowser.Bookmarks.Bookmark>
	    AccessibleBookmarks { get; private set; }
    }

    public abstract partial class PathItemModelBase
    {
	public abstract Icon Icon { get; }
	public abstract string ItemName { get; }
	public abstract string Pathname { get; }
	public abstract string NameID { get; }
    }

    public partial class PathItemModelBase
    {
	public void Accept(IPathItemModelVisitor visitor)
	{
	    visitor.Visit(this);
	}
    }

    public partial class PathItemModelBase
    {
	public virtual int MajorSortIndex { get { return 100; } }
    }
}
