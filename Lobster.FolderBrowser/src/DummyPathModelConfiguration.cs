/*
 * Configuration that pairs DummyPathModelCreator with DriveModel items and has no settings of its
 * own.
 */
using System.ComponentModel.Composition;
using Lobster.Components;

namespace Lobster.FolderBrowser
{
    public class DummyPathModelConfiguration : PathModelConfigurationBase
    {
        public DummyPathModelConfiguration() {
            CreatorType = typeof(DummyPathModelCreator);
            ItemModelType = typeof(DriveModel);
        }
    }
}
