/*
 * Shows a bookmark as a view of its category: Color and Name read through to the category, and the
 * category's change events for those two properties are re-raised under the same names.
 */
using System.ComponentModel;

using System.Windows.Media;

using Lobster.Components;

namespace Lobster.FolderBrowser.Bookmarks
{
    public class Bookmark : ChangeNotifyingObject
    {
	private BookmarkCategory category;

	public Bookmark(BookmarkCategory category)
	    : base()
	{
	    this.category = category;
	    category.PropertyChanged += new PropertyChangedEventHandler(
		delegate(object o, PropertyChangedEventArgs e)
		{
		    switch (e.PropertyName)
		    {
		    case "Color":
		    case "Name":
			OnPropertyChanged(e.PropertyName);
			break;
		    }
		}
		);
	}

	public Color Color
	{
	    get { return category.Color; }
	}

	public string Name
	{
	    get { return category.Name; }
	}
    }
}
