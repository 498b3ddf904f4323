using System.ComponentModel;

using Lobster.Components;

namespace Lobster.FolderBrowser
{
    using System.Xml.Serialization;

    [XmlInclude(typeof(FolderModelConfiguration))]
    [XmlInclude(typeof(DriveListModelConfiguration))]
    public partial class PathModelConfigurationBase :
	ChangeNotifyingObject, IPathModelConfiguration, INotifyPropertyChanged
    {
	public PathModelConfigurationBase()
	    : base()
	{
	}
    }

    /// <summary>
    /// Pairs the drive list with its creator and with DriveModel as the type whose properties
    /// become columns.
    /// </summary>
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
