/*
 * Keeps an observable list of folder browser view models; InitNew fills a new set with two
 * browsers, each set up through its own InitNew.
 */
using Lobster.Components;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

namespace Lobster.MPCV.VM
{
	public class FolderBrowserSetVM : ChangeNotifyingObject
	{
		private ObservableCollection<FolderBrowserVM> items;

		public FolderBrowserSetVM()
		{
			items = new ObservableCollection<FolderBrowserVM>();
		}

		public void InitNew()
		{
			for(var i = 0; i < 2; i++)
			{
				var fbvm = new FolderBrowserVM();
				fbvm.InitNew();
				items.Add(fbvm);
			}
		}

		/// <summary>
		/// Items has only a getter, so XmlSerializer fills the collection created in the
		/// constructor.
		/// </summary>
		[XmlArray]
		public ObservableCollection<FolderBrowserVM> Items
		{
			get
			{
				return items;
			}
		}
	}
}
