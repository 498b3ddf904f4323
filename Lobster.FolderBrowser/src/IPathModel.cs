using System;
using System.Collections.ObjectModel;
using System.ComponentModel;

namespace Lobster.FolderBrowser
{
    /// <summary>
    /// The items of one location, listed while Enabled.
    /// </summary>
    public interface IPathModel
    {
        IPathModelConfiguration Configuration { get; }
        string CurrentPath { get; }
        bool Enabled { get; set; }
        ReadOnlyObservableCollection<IPathItemModel> Items { get; }
        event Action ItemsChanged;
        void Accept(IPathItemModelVisitor visitor);
    }

    /// <summary>
    /// Settings of one kind of path model: the creator that builds it and the item type whose
    /// properties become columns.
    /// </summary>
    public interface IPathModelConfiguration : INotifyPropertyChanged
    {
        Type CreatorType { get; }
        Type ItemModelType { get; }
    }

    /// <summary>
    /// Decides whether a path can be entered and builds the model for it; prototypes are cloned
    /// for each navigation.
    /// </summary>
    public interface IPathModelCreator : ICloneable
    {
        IPathModelConfiguration Configuration { get; set; }
        IPathModel CreatePathModel();
        bool CanNavigate(string offsetPath, string path);
        bool CanNavigateUp(string offsetPath);
    }
}
