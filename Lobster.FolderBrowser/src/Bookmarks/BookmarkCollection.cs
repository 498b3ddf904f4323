/*
 * Keeps the list of bookmark categories and turns any change inside it into a single
 * BookmarksChanged event. That covers a category added or removed, a template added or removed in
 * a category, and a property change on a template. Handlers are attached to each category's
 * Templates and each template when the category comes in, and detached the same way when it
 * leaves. Categories can come in or leave through the property setter or through the list's own
 * events. Replacing the whole list raises PropertyChanged, not BookmarksChanged.
 */
using System;
using System.Collections.ObjectModel;
using Lobster.Components;
using System.Collections.Specialized;

namespace Lobster.FolderBrowser.Bookmarks
{
    public class BookmarkCollection : ChangeNotifyingObject
    {
        ObservableCollection<BookmarkCategory> categories;

        public ObservableCollection<BookmarkCategory> Categories
        {
            get { return categories; }
            // The old list is unhooked before the field is overwritten, because afterwards its
            // categories and templates could no longer be reached to detach from.
            set {
                if (categories != value)
                {
                    OnCategoriesChangePre();
                    categories = value;
                    OnCategoriesChanged();
                }
            }
        }

        void OnCategoriesChangePre()
        {
            // Nothing to detach before the first list is assigned.
            if (categories == null) return;
            categories.CollectionChanged -= categories_CollectionChanged;
            foreach (var cat in categories)
            {
                RemoveTemplates(cat);
            }
        }

        void OnCategoriesChanged()
        {
            if (categories != null)
            {
                categories.CollectionChanged += categories_CollectionChanged;

                foreach (var cat in categories)
                {
                    AddTemplates(cat);
                }
            }

            OnPropertyChanged("Categories");
        }

        /// <summary>
        /// Runs for one category's Templates. Items that are not BookmarkTemplate are skipped, and
        /// BookmarksChanged is raised even if nothing was hooked or unhooked.
        /// </summary>
        void Templates_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var removed in e.OldItems)
                {
                    BookmarkTemplate bt = removed as BookmarkTemplate;
                    if (bt == null) continue;
                    bt.PropertyChanged -= bookmarkTemplate_PropertyChanged;
                }
            }

            if (e.NewItems != null)
            {
                foreach (var added in e.NewItems)
                {
                    BookmarkTemplate bt = added as BookmarkTemplate;
                    if (bt == null) continue;

                    bt.PropertyChanged += bookmarkTemplate_PropertyChanged;
                }
            }

            OnBookmarksChanged();
        }

        void bookmarkTemplate_PropertyChanged(object sender, System.ComponentModel.PropertyChangedEventArgs e)
        {
            OnBookmarksChanged();
        }

        /// <summary>
        /// Works like Templates_CollectionChanged one level up. Adding a category that holds two
        /// templates attaches three handlers (its Templates list and both templates) and raises one
        /// event.
        /// </summary>
        void categories_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
        {
            if (e.OldItems != null)
            {
                foreach (var removed in e.OldItems)
                {
                    BookmarkCategory cat = removed as BookmarkCategory;
                    if (cat == null) continue;
                    RemoveTemplates(cat);
                }
            }

            if (e.NewItems != null)
            {
                foreach (var added in e.NewItems)
                {
                    BookmarkCategory cat = added as BookmarkCategory;
                    if (cat == null) continue;
                    AddTemplates(cat);
                }
            }

            OnBookmarksChanged();
        }

        private void AddTemplates(BookmarkCategory cat)
        {
            // Subscribes to the collection first, then hooks the templates already in it.
            cat.Templates.CollectionChanged += Templates_CollectionChanged;
            foreach (var templ in cat.Templates)
            {
                templ.PropertyChanged += bookmarkTemplate_PropertyChanged;
            }
        }

        private void RemoveTemplates(BookmarkCategory cat)
        {
            cat.Templates.CollectionChanged -= Templates_CollectionChanged;

            foreach (var templ in cat.Templates)
            {
                templ.PropertyChanged -= bookmarkTemplate_PropertyChanged;
            }
        }

        public event System.Action BookmarksChanged;
        protected void OnBookmarksChanged()
        {
            // Subscribers get no arguments and must read Categories again to see what changed.
            if (BookmarksChanged == null) return;
            BookmarksChanged();
        }
    }




}
