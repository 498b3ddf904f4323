using System;

namespace Lobster.FolderBrowser
{
    public partial class PathModelConfigurationBase
    {
	/// <summary>
	/// Excluded from XML serialization, so subclass constructors must set these again after
	/// loading.
	/// </summary>
	[System.Xml.Serialization.XmlIgnore]
	public Type CreatorType { get; protected set; }

	[System.Xml.Serialization.XmlIgnore]
	public Type ItemModelType { get; protected set; }
    }
}
