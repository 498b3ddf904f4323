/*
 * Configures drive listings to use DriveListModelCreator and DriveModel as the item type.
 */
namespace Lobster.FolderBrowser
{
    public class DriveListModelConfiguration : PathModelConfigurationBase
    {
	public DriveListModelConfiguration()
	    : base()
	{
	    CreatorType = typeof(DriveListModelCreator);
	    ItemModelType = typeof(DriveModel);
	}
    }
}
