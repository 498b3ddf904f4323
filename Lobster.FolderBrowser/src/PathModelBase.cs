/*
 * Base for path models. It holds the configuration and current path, counts live instances for
 * trace output, maps the Enabled flag to TryEnable and TryDisable, and raises ItemsChanged for
 * subclasses.
 */
using System;
using System.Linq;
using System.Collections.ObjectModel;

namespace Lobster.FolderBrowser
{
    internal static class PathModelCounter
    {
	public static volatile int Count;
    }

    public abstract partial class PathModelBase<ConfigurationType> : IPathModel
	where ConfigurationType : IPathModelConfiguration
    {
	protected ConfigurationType configuration = default(ConfigurationType);
	protected string currentPath = "";
    }

    public partial class PathModelBase<ConfigurationType>
    {
	public PathModelBase() 
	    : base()
	{
	    // Raised here and lowered in the finalizer, so the count tracks instances not yet
	    // collected.
	    PathModelCounter.Count++;
	    System.Diagnostics.Trace.WriteLine("Path Model Instances: " + 
		PathModelCounter.Count);
	}

	~PathModelBase()
	{
	    PathModelCounter.Count--;
	    System.Diagnostics.Trace.WriteLine("Path Model Instances: " + 
		PathModelCounter.Count);
	}
    }

    public partial class PathModelBase<ConfigurationType>
    {
	public IPathModelConfiguration Configuration
	{
	    get { return configuration; }
	}

	public string CurrentPath
	{
	    get { return currentPath; }
	}

	public bool Enabled
	{
	    get { return enabled; }
	    set
	    {
		// The flag changes only when the matching Try method returns true; setting the current
		// value calls neither.
		if (enabled == value)
		    return;

		if (value == true)
		{
		    if (TryEnable())
			enabled = true;
		}
		else
		{
		    if (TryDisable())
			enabled = false;
		}
	    }
	}

	public abstract System.Collections.ObjectModel
	    .ReadOnlyObservableCollection<IPathItemModel> Items { get; }

	private bool enabled = false;

	/// <summary>
	/// The defaults accept the change and do no work.
	/// </summary>
	protected virtual bool TryEnable() { return true; }

	protected virtual bool TryDisable() { return true; }
    }

    public partial class PathModelBase<ConfigurationType>
    {
	public event Action ItemsChanged;

	protected void OnItemsChanged()
	{
	    // Copying the handler first means a subscriber that leaves between the null check and the
	    // call cannot cause a null call.
	    var ev = ItemsChanged;
	    if (ev != null)
		ev();
	}
    }

    public partial class PathModelBase<ConfigurationType>
    {
	public void Accept(IPathItemModelVisitor visitor)
	{
	    foreach (var e in Items)
	    {
		e.Accept(visitor);
	    }
	}
    }
}
