using System.ComponentModel;
using System.Drawing;

namespace Lobster.FolderBrowser
{
    /// <summary>
    /// One entry of a path model (a file, a folder, a drive), as the views and commands read it.
    /// </summary>
    public interface IPathItemModel : INotifyPropertyChanged
    {
        Icon Icon { get; }
        string ItemName { get; }
        string Pathname { get; }
        /// <summary>
        /// Kind of the item ("File", "Folder", "Drive"); commands target items by it.
        /// </summary>
        string NameID { get; }
        void Accept(IPathItemModelVisitor visitor);
    }

    public interface IPathItemModelVisitor
    {
        void Visit(IPathItemModel model);
    }
}
