/*
 * Runs the "Bookmark" command. Its parameter text is a category name, quoted if it contains
 * spaces, followed by a path. It adds a Pathname template for that path to the category with
 * exactly that name, creating the category if there is none. Because BookmarkCollection observes
 * these collections, the addition raises BookmarksChanged.
 */
using System;
using System.ComponentModel.Composition;
using System.Linq;
using Lobster.FolderBrowser.Bookmarks;

namespace Lobster.FolderBrowser.Commands
{
    [Export(typeof(IFolderBrowserCommand))]
    class CreateBookmarkCommand : IFolderBrowserCommand
    {
        #region IFolderBrowserCommand Members

        public string NameID
        {
            get { return "Bookmark"; }
        }

        public void Execute(string parameters, GlobalConfiguration configuration)
        {
            
            // Any exception, such as from null parameters, ends the command silently, possibly
            // after a new category was already added.
            try
            {
                // For parameters "\"My Work\" C:\Data" the category is My Work and the filter is
                // C:\Data.
                var category = Utils.ExtractParameterSegment(ref parameters);
                var filter = parameters.Trim();

                var existingCats = configuration.Bookmarks.Categories.Where(i => i.Name == category);
                BookmarkCategory bmc = null;
                if (existingCats.Count() != 0)
                {
                    bmc = existingCats.First();
                }
                else
                {
                    bmc = new BookmarkCategory();
                    bmc.Name = category;
                    configuration.Bookmarks.Categories.Add(bmc);
                }

                BookmarkTemplate bm = new BookmarkTemplate();
                bm.FilterType = FilterType.Pathname;
                bm.Filter = filter;

                // Equals blocks exact duplicates only; the same path differing in case is added
                // again.
                if (bmc.Templates.Where(e => e.Equals(bm)).Count() == 0)
                {

                    bmc.Templates.Add(bm);
                }
            }
            catch (Exception)
            { 
                
            }
        }

        #endregion
    }
}
