/*
 * Base for path model configurations. The XmlInclude attributes let the serializer handle the two
 * subclasses.
 */
using System;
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

    public partial class PathModelConfigurationBase
    {
	/// <summary>
	/// Not serialized: subclass constructors set it again whenever an instance is created.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]
	public Type CreatorType { get; protected set; }

	[System.Xml.Serialization.XmlIgnore]
	public Type ItemModelType { get; protected set; }
    }
}
