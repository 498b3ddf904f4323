/*
 * Holds a named, colored bookmark category with a list of templates. Each setter stores a value
 * and raises a change event only when the value differs, and Bookmark relies on this to relay
 * Color and Name.
 */
using System.Collections.ObjectModel;

using System.Windows.Media;

using Lobster.Components;

namespace Lobster.FolderBrowser.Bookmarks
{
    public class BookmarkCategory : ChangeNotifyingObject
    {
        /// <summary>
        /// A new category starts with a fixed default name, black as its color and an empty
        /// template list.
        /// </summary>
        public BookmarkCategory()
	    : base()
	{
            Name = "New Bookmark Category";
            Color = Colors.Black;            
            Templates = new ObservableCollection<BookmarkTemplate>();
	}

	public Color Color
	{
	    get { return color; }
	    set
	    {
		if (color != value)
		{
		    color = value;
		    OnPropertyChanged("Color");
		}
	    }
	}

	private Color color;

	public string Name
	{
	    get { return name; }
	    set
	    {
		if (name != value)
		{
		    name = value;
		    OnPropertyChanged("Name");
		}
	    }
	}

	private string name;

	public ObservableCollection<BookmarkTemplate> Templates
	{
	    get { return templates; }
	    set
	    {
		if (templates != value)
		{
		    templates = value;
		    OnPropertyChanged("Templates");
		}
	    }
	}

	private ObservableCollection<BookmarkTemplate> templates;
    }
}
