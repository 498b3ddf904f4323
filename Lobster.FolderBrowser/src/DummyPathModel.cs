/*
 * Path model with an empty item list that nothing fills. It only records the path it was given,
 * and Items is a read-only view of that empty list.
 */
using System.ComponentModel.Composition;
using System.Collections.ObjectModel;

namespace Lobster.FolderBrowser
{
    public class DummyPathModel : PathModelBase<DummyPathModelConfiguration>
    {
	public DummyPathModel(string Path)
	    : base()
	{
	    currentPath = Path;

	    items = new ObservableCollection<IPathItemModel>();
	    items_ro = new ReadOnlyObservableCollection<IPathItemModel>(items);
	}

	private ObservableCollection<IPathItemModel> items;
	private ReadOnlyObservableCollection<IPathItemModel> items_ro;

	public override System.Collections.ObjectModel.ReadOnlyObservableCollection<IPathItemModel> 
	    Items { get { return items_ro; } }
    }
}
