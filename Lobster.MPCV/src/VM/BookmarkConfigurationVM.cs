/*
 * Edits the bookmark categories held in the main view model's global folder browser configuration
 * through a two-level tree. The constructor builds the tree with Manager from the Categories
 * collection and gives each category a child node over its Templates, tagging every level with a
 * template name. A handler on the manager's SelectedItem works out which category the selection
 * belongs to. Two commands add or remove categories and templates depending on what is selected.
 * Edits go straight to the configuration's collections, not to copies.
 */
using System;
using System.Collections.Generic;
using System.Linq;
using System.Collections.ObjectModel;
using System.Windows.Input;

using Lobster.MVVM;
using Lobster.MVVM.VM.TreeVM;
using Lobster.FolderBrowser.Bookmarks;
using System.Windows.Media;
using Lobster.FolderBrowser.Commands;

namespace Lobster.MPCV.VM
{
	public class BookmarkConfigurationVM : WindowVM
	{
		public Manager TreeManager { get; private set; }
		public ReadOnlyObservableCollection<ITreeNodeVM> PseudoPropertyTreeBase { get; private set; }

		public BookmarkConfigurationVM(MainWindowVM _parent) : base("Bookmark Configuration")
		{
			// Parent must be assigned first, because the tree built below and the
			// BookmarkCategories getter both read the configuration through it.
			Parent = _parent;

			TreeManager = new Manager();
			PseudoPropertyTreeBase = TreeManager.TreeBase;

			// The outer lambda runs for each category item and builds a dynamic node over that
			// category's Templates; the nested lambda turns each template into a leaf.
			ITreeDynamicNode root = TreeManager.AddDynamicNode(this, "Bookmarks", Parent.FolderBrowserGlobalConfiguration.Bookmarks.Categories,
				(o, i) =>
				{
					ITreeDynamicNode dycat = o.CreateDynamicNode(i, "Name", ((BookmarkCategory)i).Templates,
						(io, ii) =>
						{
							ITreeLeafVM leaf = o.CreateLeaf(ii, "Bookmark Filter");
							// The three TemplateName values tell root, category and template nodes
							// apart.
							leaf.TemplateName = "BOOKMARK_TEMPLATE";
							return leaf;
						});
					dycat.TemplateName = "BOOKMARK_CATEGORY";
					return dycat;
				});

			root.TemplateName = "BOOKMARK_ROOT";
			root.IsSelected = true;
			// Recomputes CurrentCategory on each selection change: a category maps to itself, a
			// template maps to the first category whose Templates contains it, and anything else,
			// including no selection, maps to null.
			TreeManager.PropertyChanged += (o, e) =>
				{
					if (e.PropertyName == "SelectedItem")
					{
						ITreeNodeVM selectedItem = TreeManager.SelectedItem;
						if (selectedItem == null)
						{
							CurrentCategory = null;
							return;
						}

						BookmarkCategory curCategory = selectedItem.Item as BookmarkCategory;
						if (curCategory != null) { CurrentCategory = curCategory; return; }
						BookmarkTemplate curTemplate = selectedItem.Item as BookmarkTemplate;
						if (curTemplate != null)
						{
							// The owning category is found by scanning every category's Templates
							// for the selected instance.
							foreach (BookmarkCategory c in BookmarkCategories)
							{
								if (c.Templates.Contains(curTemplate))
								{
									CurrentCategory = c;
									return;
								}
							}
						}
						CurrentCategory = null;
					}
				};

			AddTreeItem = new DelegateCommand(_AddTreeItem, _CanAddTreeItem);
			RemoveTreeItem = new DelegateCommand(_RemoveTreeItem, _CanRemoveTreeItem);
		}

		public ICommand AddTreeItem { get; private set; }
		public ICommand RemoveTreeItem { get; private set; }

		/// <summary>
		/// Read through Parent on every access, so it returns whatever collection the configuration
		/// holds at that moment.
		/// </summary>
		private ObservableCollection<BookmarkCategory> BookmarkCategories 
		{ 
			get { return Parent.FolderBrowserGlobalConfiguration.Bookmarks.Categories; } 
		}

		/// <summary>
		/// The setter raises PropertyChanged only on an actual change and is called only from the
		/// selection handler.
		/// </summary>
		public BookmarkCategory CurrentCategory
		{
			get { return currentCategory; }
			private set
			{
				if (currentCategory != value)
				{
					currentCategory = value;
					OnPropertyChanged("CurrentCategory");
				}
			}
		}

		#region Commands
		private void _AddTreeItem(object o)
		{
			if (!_CanAddTreeItem(o)) return;
			ITreeNodeVM node = TreeManager.SelectedItem;
			if (node == null) return;		

			// A selected category gets a new empty template; any other selection, a template
			// included, appends a new category.
			BookmarkCategory cat = node.Item as BookmarkCategory;
			if (cat != null) 
			{
				cat.Templates.Add(new BookmarkTemplate());
				return;
			}

			BookmarkCategory newCat = new BookmarkCategory();
			// Colours cycle through eight values by the current count: with 3 categories the new
			// one is Yellow, and with 9 it wraps round to Green.
			switch (BookmarkCategories.Count % 8)
			{
				case 0: newCat.Color = Colors.Red;break;
				case 1: newCat.Color = Colors.Green;break;
				case 2: newCat.Color = Colors.Blue;break;
				case 3: newCat.Color = Colors.Yellow;break;
				case 4: newCat.Color = Colors.Cyan;break;
				case 5: newCat.Color = Colors.Wheat;break;
				case 6: newCat.Color = Colors.SkyBlue;break;
				case 7: newCat.Color = Colors.SlateGray;break;
			}
			BookmarkCategories.Add(newCat);
		}

		private bool _CanAddTreeItem(object o)
		{
			return true;
		}

		private void _RemoveTreeItem(object o)
		{
			if (!_CanRemoveTreeItem(o)) return;
			ITreeNodeVM node = TreeManager.SelectedItem;
			if (node == null) return;

			// A category is removed from the configuration's list; if it is not in that list, the
			// template check below finds nothing and no change is made.
			BookmarkCategory cat = node.Item as BookmarkCategory;
			if (cat!=null)
			{
				var cats = BookmarkCategories;
				if (cats.Contains(cat))
				{
					cats.Remove(cat);
					return;
				}
			}

			// A template is removed only from the first category found to contain it.
			BookmarkTemplate temp = node.Item as BookmarkTemplate;
			if (temp != null) {
				foreach(BookmarkCategory c in BookmarkCategories)
				{
					if (c.Templates.Contains(temp))
					{
						c.Templates.Remove(temp);
						break;
					}
				}
			}
		}

		/// <summary>
		/// Only categories and templates can be removed, so removal is disabled for any other node
		/// or when nothing is selected.
		/// </summary>
		private bool _CanRemoveTreeItem(object o)
		{
			ITreeNodeVM node=TreeManager.SelectedItem;
			if (node==null)
				return false;
			if (node.Item is BookmarkCategory) return true;
			if (node.Item is BookmarkTemplate) return true;
			return false;
		}

		#endregion
		private MainWindowVM Parent;
		private BookmarkCategory currentCategory;
	}
}
