/*
 * Abstract base for path model creators, plus a creator that never accepts a path and builds an
 * empty DummyPathModel.
 */
using System;
using System.ComponentModel.Composition;

namespace Lobster.FolderBrowser
{
    internal abstract class PathModelCreatorBase : IPathModelCreator, ICloneable
    {
	
	// IPathModelCreator

	public IPathModelConfiguration Configuration { get; set; }
	
	/// <summary>
	/// Implementations may cast Configuration to their own type, as FolderModelCreator does, so it
	/// has to be set to a matching configuration first.
	/// </summary>
	public abstract IPathModel CreatePathModel();

	public abstract bool CanNavigate(string offsetPath, string path);
	
	public abstract bool CanNavigateUp(string offsetPath);

	// ICloneable

	public abstract object Clone();
    }

    // DUMMY PATH MODEL

    [Export(typeof(IPathModelCreator))]
    internal class DummyPathModelCreator : PathModelCreatorBase
    {
	public override IPathModel CreatePathModel()
	{
	    return new DummyPathModel("");
	}

	public override bool CanNavigate(string offsetPath, string path)
	{
	    return false;
	}

	public override bool CanNavigateUp(string offsetPath)
	{
	    return false;
	}

	public override object Clone()
	{
	    return new DummyPathModelCreator();
	}
    }
}
