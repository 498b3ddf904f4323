/*
 * Holds one bookmark rule, a filter string plus a FilterType, and applies such rules to path item
 * models. BookmarkApplier visits a model, clears its bookmarks and walks every category of its
 * BookmarkCollection. For each category it adds one Bookmark when one of that category's templates
 * matches the model's Pathname.
 */
using System;
using Lobster.Components;
using System.Xml.Serialization;
using System.Text.RegularExpressions;
using Lobster.FolderBrowser.Commands;

namespace Lobster.FolderBrowser.Bookmarks
{
    public class BookmarkTemplate : ChangeNotifyingObject
    {
        string       filter  ;
        FilterType   filterType;

        public string Filter
        {
            get { return filter; }
            set
            {
                if (filter != value)
                {
                    filter = value;
                    OnPropertyChanged("Filter");
                }
            }
        }

        public FilterType FilterType
        {
            get { return filterType; }
            set
            {
                if (filterType != value)
                {
                    filterType = value;
                    OnPropertyChanged("FilterType");
                }
            }
        }

        /// <summary>
        /// Excluded from XML serialization; it only lists the FilterType values and is recomputed
        /// on each read.
        /// </summary>
        [XmlIgnore]
        public Array FilterTypeOptions
        {
            get { return Enum.GetValues(typeof(FilterType)); }
        }

        /// <summary>
        /// Returns whether the template matches and, on a match, also adds a Bookmark for the
        /// category to the model. A null Filter or Pathname counts as an empty string. An invalid
        /// regex pattern throws ArgumentException, which is caught, so the result is false.
        /// FilterType values other than Regex and Pathname never match.
        /// </summary>
        public Boolean ApplyTo(PathItemModelBase model, BookmarkCategory cat)
        {
            try
            {
                Boolean appliesTo = false;
                switch (FilterType)
                {
                    case FilterType.Regex:
                        // The pattern may match anywhere in the path, so filter "Data" matches
                        // "C:\Data\x". An empty pattern matches every path.
                        appliesTo = Regex.IsMatch(model.Pathname ?? "", Filter ?? ""); break;
                    case FilterType.Pathname:
                        // Compares whole paths ignoring case: filter "c:\data" matches "C:\Data"
                        // but not "C:\Data\x".
                        appliesTo = 0 == String.Compare(Filter ?? "", model.Pathname ?? "", true);
                        break;
                }

                if (appliesTo)
                {
                    model.AccessibleBookmarks.Add(new Bookmark(cat));
                }

                return appliesTo;
            }
            catch (ArgumentException) {}

            return false;
        }

        /// <summary>
        /// Unlike ApplyTo, Filter is compared case-sensitively here, so "C:\Data" and "c:\data" are
        /// different templates although they match the same paths.
        /// </summary>
        public override bool Equals(object obj)
        {
            BookmarkTemplate otherBookmark = obj as BookmarkTemplate;
            if (otherBookmark == null) return false;

            if (Filter != otherBookmark.Filter) return false;
            if (FilterType != otherBookmark.FilterType) return false;

            return true;
        }

        public override int GetHashCode()
        {
            return Filter.GetHashCode() ^ FilterType.GetHashCode();
        }
    }

    class BookmarkApplier : IPathItemModelVisitor
    {
        public BookmarkApplier(BookmarkCollection owner)
        {
            this.Owner = owner;    
        }


        BookmarkCollection Owner { get; set; }
        #region IPathItemModelVisitor Members

        public void Visit(IPathItemModel model)
        {
            PathItemModelBase pim = model as PathItemModelBase;
            if (pim == null) return;
            pim.AccessibleBookmarks.Clear();


            if (Owner.Categories != null)
            {
                foreach (BookmarkCategory cat in this.Owner.Categories)
                {
                    foreach (BookmarkTemplate fileFilter in cat.Templates)
                    {
                        // The break stops at the first matching template, so each category adds at
                        // most one bookmark per model however many of its templates match.
                        if (fileFilter.ApplyTo(pim, cat))
                        {
                            break;
                        }
                    }
                }
            }
        }

        #endregion
    }
}
