/*
 * Chooses the path model creator for a navigation step by asking clones of the composed creator
 * prototypes in turn. It attaches the configuration whose CreatorType equals that creator's type.
 * The first clone that accepts wins, so prototype order decides between creators that both accept.
 * Null means no creator accepts.
 */
using System;
using System.Collections.Generic;
using Lobster.FolderBrowser;
using Lobster.Components;

namespace Lobster.FolderBrowser
{
    internal class PathModelSelector
    {
        public PathModelSelector()
        {
            // Composes the IPathModelCreator exports found in this assembly.
            composer = new MefComposer<IPathModelCreator>(GetType().Assembly);
        }

        public IPathModelCreator SelectCreatorForNav(string offsetPath, string path, ICollection<IPathModelConfiguration> confs)
        {
            foreach (IPathModelCreator creator in composer.Prototypes)
            {
                // Only the clone is asked and given a configuration.
                IPathModelCreator cloned = (IPathModelCreator)creator.Clone();

                if (cloned.CanNavigate(offsetPath, path))
                {
                    cloned.Configuration = FindConfiguration(confs, cloned.GetType());
                    return cloned;
                }
            }

            return null;
        }

        public IPathModelCreator SelectCreatorForNavUp(string offsetPath, ICollection<IPathModelConfiguration> confs)
        {
            foreach (IPathModelCreator creator in composer.Prototypes)
            {
                IPathModelCreator cloned = (IPathModelCreator)creator.Clone();

                if (cloned.CanNavigateUp(offsetPath))
                {
                    cloned.Configuration = FindConfiguration(confs, cloned.GetType());
                    return cloned;
                }
            }

            return null;
        }

        /// <summary>
        /// Requires an exact type match, so a configuration naming a base class of the creator is
        /// not found. Null or unmatched input gives null.
        /// </summary>
        private IPathModelConfiguration FindConfiguration(ICollection<IPathModelConfiguration> confs, Type targetType)
        {
            if (confs == null) return null;
            foreach (var conf in confs)
            {
                if (conf.CreatorType == targetType)
                {
                    return conf;
                }
            }

            return null;
        }

        MefComposer<IPathModelCreator> composer;
    }
}
