/*
 * Builds the browser's shared setup: the constructor scans an assembly with two MefComposer
 * instances, one for path item models and one for commands, keeping each one's prototypes and
 * types in read-only-from-outside lists, then starts an empty bookmark collection that
 * PathModelBridge applies to its items.
 */
using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Lobster.FolderBrowser.Bookmarks;
using Lobster.Components;
using Lobster.FolderBrowser.Commands;

namespace Lobster.FolderBrowser
{
    /// <summary>
    /// Discovers path item and command prototypes by MEF from this assembly; only Bookmarks is
    /// serialized.
    /// </summary>
    public class GlobalConfiguration
    {
        public GlobalConfiguration()
        {
            // The assembly scanned is that of the runtime type, so a subclass defined elsewhere
            // discovers from its own assembly instead.
            var pathItemComposer = new MefComposer<IPathItemModel>(this.GetType().Assembly);

            PathItems     = pathItemComposer.Prototypes;
            PathItemTypes = pathItemComposer.Types;

            var commandComposer = new MefComposer<IFolderBrowserCommand>(this.GetType().Assembly);

            Commands      = commandComposer.Prototypes;
            CommandTypes  = commandComposer.Types;

            // Starts with Categories null until one is assigned.
            Bookmarks = new BookmarkCollection();
        }


        [XmlIgnore]
        public IList<IPathItemModel> PathItems { get; private set; }

        [XmlIgnore]
        public IList<Type> PathItemTypes { get; private set; }


        [XmlIgnore]
        public IList<IFolderBrowserCommand> Commands { get; private set; }

        [XmlIgnore]
        public IList<Type> CommandTypes { get; private set; }

        public BookmarkCollection Bookmarks { get; set; }
    }
}
