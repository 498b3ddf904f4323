/*
 * Describes one drive for a listing. The constructor reads the label, icon and sizes once from
 * DriveInfo, and the properties only return those stored values.
 */
using System;
using System.ComponentModel.Composition;
using System.Drawing;
using System.IO;

namespace Lobster.FolderBrowser
{
    [Export(typeof(IPathItemModel))]
    public class DriveModel : PathItemModelBase
    {
	public DriveModel()
	    : base()
	{
	}

	public DriveModel(string pathname)
	    : base()
	{
	    try
	    {
		var driveInfo = new DriveInfo(pathname);

		VolumeLabel = driveInfo.VolumeLabel;
		icon = FileIconManager.Instance.GetIcon(pathname,
		    FileIconManager.IconSize.Small);
		itemName = pathname;
		this.pathname = pathname;
		SizeTotal = driveInfo.TotalSize;
		SizeFree = driveInfo.TotalFreeSpace;
	    }
	    catch (Exception)
	    {
		// Any failure, such as a drive that is not ready, leaves only this marker name. The label,
		// icon and path stay null and the sizes stay zero.
		itemName = "#error";
	    }
	}

	private Icon icon;
	private string itemName;
	private string pathname;

	public override Icon Icon { get { return icon; } }
	[System.ComponentModel.DisplayName("Drive")]
	public override string ItemName { get { return itemName; } }
	[System.ComponentModel.DisplayName("Volume")]
	public string VolumeLabel { get; private set; }
	[System.ComponentModel.DisplayName("Total Size")]
	public long SizeTotal { get; private set; }
	[System.ComponentModel.DisplayName("Free Space")]
	public long SizeFree { get; private set; }
	[System.ComponentModel.DisplayName("Percentage Used")]
	public long SpaceUsedPercentage
	{
	    get
	    {
		// Integer percentage, truncated: 200 total and 50 free give 100*150/200 = 75. A zero
		// total, as after a failed read, gives 0.
		if (SizeTotal == 0)
		    return 0;
		return 100 * (SizeTotal - SizeFree) / SizeTotal;
	    }
	}

	[PropertyHidden]
	public override string Pathname { get { return pathname; } }
	[PropertyHidden]
	public override string NameID { get { return "Drive"; } }
    }
}
