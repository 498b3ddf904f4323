/*
 * Holds a folder browser's column layout and lets the user reorder it. Both InitNew and OnLoaded
 * rebuild the columns from the detail descriptions that a PathModelDetailReader reads from the
 * current implementation configuration. The rebuild keeps existing columns whose titles still
 * match, along with their order and settings. It appends columns for new details and drops those
 * whose titles are gone. Two commands move the selected column one slot up or down, guarded by
 * predicates that check its position in Columns.
 */
using System;
using Lobster.MVVM;
using Lobster.MVVM.VM;
using System.Windows.Input;
using System.Collections.ObjectModel;
using System.Xml.Serialization;

using Lobster.FolderBrowser;
using System.Collections.Generic;
using System.Linq;

namespace Lobster.MPCV.VM
{
	public class FolderBrowserConfigurationVM : UIElementVM
	{
		public FolderBrowserConfigurationVM() : base(string.Empty)
		{
			ShiftColumnUp	= new DelegateCommand(ShiftSelectedColumnUp, CanShiftSelectedColumnUp);
			ShiftColumnDown = new DelegateCommand(ShiftSelectedColumnDown, CanShiftSelectedColumnDown);
		}

		internal void InitNew()
		{
			UpdateColumns();
		}

		internal void OnLoaded()
		{
			UpdateColumns();
		}

		public string TemplateName { get; set; }

		private PathModelConfigurationBase implementationConfiguration;
		public PathModelConfigurationBase ImplementationConfiguration
		{
			get { return implementationConfiguration; }

			set
			{
				// Setting a new configuration does not rebuild Columns; that only happens through
				// InitNew or OnLoaded.
				if(value == implementationConfiguration)
				{
					return;
				}

				implementationConfiguration = value;
			}
		}

		private void UpdateColumns()
		{
			var pathModelDetailReader = new PathModelDetailReader();
			var pathModelDetailInfos  = pathModelDetailReader.Read(implementationConfiguration);

			// i counts positions in the detail list and goes up for matched and new details alike,
			// so i == 0 holds only for the first detail the reader returns.
			var i = 0;
			var currentColumns = Columns ?? new ObservableCollection<ColumnHeaderVM>();

			foreach(var info in pathModelDetailInfos)
			{
				// Matching is by display title only; a detail that already has a column is
				// skipped, so that column keeps its Enabled state and position.
				if(currentColumns.Where(i2 => i2.DisplayName == info.Title).Count() > 0)
				{
					i++;
					continue;
				}

				var chvm = new ColumnHeaderVM();
				chvm.Enabled = info.EnabledByDefault;
				chvm.DisplayName = info.Title;
				chvm.SourceProperty = "Model." + info.PropertyName;
				// MemSize details map to MemSize columns, Bookmark details to SignsGroup, and
				// every other type to Standard.
				chvm.ItemType =
					 info.Type == PathModelDetailType.MemSize ? ColumnHeaderVM.Type.MemSize :
					(info.Type == PathModelDetailType.Bookmark ? ColumnHeaderVM.Type.SignsGroup : ColumnHeaderVM.Type.Standard);

				// Only the first detail, and only when it had no column yet, gets the icon and a
				// sort description; for a property Name the sort string is
				// "Model.Name#Model.Name".
				if(i == 0)
				{
					chvm.IconProperty = "Icon";
					chvm.SortDescription = "Model." + info.PropertyName + "#" + chvm.SourceProperty;
				}

				currentColumns.Add(chvm);
				i++;
			}

			var toRemove = new List<ColumnHeaderVM>(); // Remove what's no longer there
			// Columns to drop are gathered in a separate list because removing from currentColumns
			// while enumerating it would throw.
			foreach(var col in currentColumns)
			{
				if(pathModelDetailInfos.Where(i2 => i2.Title == col.DisplayName).Count() == 0)
				{
					toRemove.Add(col);
				}
			}

			foreach(var ch in toRemove)
			{
				currentColumns.Remove(ch);
			}

			// When Columns was null this assigns a new collection and raises the change; otherwise
			// it is the same instance, the setter returns early, and the collection's own
			// notifications cover the edits.
			Columns = currentColumns;
		}

		private ColumnHeaderVM selectedColumn;
		[XmlIgnore]
		public ColumnHeaderVM SelectedColumn
		{
			get
			{
				return selectedColumn;
			}

			set
			{
				if(selectedColumn != value)
				{
					selectedColumn = value;
					OnPropertyChanged("SelectedColumn");
				}
			}
		}

		private ObservableCollection<ColumnHeaderVM> columns;
		public ObservableCollection<ColumnHeaderVM> Columns
		{
			get { return columns; }

			set
			{
				if(columns == value)
				{
					return;
				}

				columns = value;
				OnPropertyChanged("Columns");
			}
		}

		[XmlIgnore]
		public ICommand ShiftColumnUp { get; private set; }

		[XmlIgnore]
		public ICommand ShiftColumnDown { get; private set; }

		private bool CanShiftSelectedColumnUp(object o)
		{
			if(SelectedColumn == null)
			{
				return false;
			}

			// IndexOf gives -1 for a column not in Columns, which also fails this test.
			return 0 < Columns.IndexOf(SelectedColumn);
		}

		private void ShiftSelectedColumnUp(object o)
		{
			if(SelectedColumn == null)
			{
				return;
			}

			var index = Columns.IndexOf(SelectedColumn);
			if(index > 0)
			{
				// The column is held in a local before RemoveAt so it can be reinserted and
				// selected again even if SelectedColumn changes while it is out of the list.
				var item = SelectedColumn;
				Columns.RemoveAt(index);
				Columns.Insert(index - 1, item);
				SelectedColumn = item;
			}
		}

		private bool CanShiftSelectedColumnDown(object o)
		{
			if(SelectedColumn == null)
			{
				return false;
			}

			return Columns.Count - 1 > Columns.IndexOf(SelectedColumn);
		}
		private void ShiftSelectedColumnDown(object o)
		{
			if(selectedColumn == null)
			{
				return;
			}

			var index = Columns.IndexOf(SelectedColumn);
			// Example: with 3 columns and the selection at index 1 it moves to index 2; at index 2
			// nothing moves.
			if(index < Columns.Count - 1)
			{
				var item = SelectedColumn;
				Columns.RemoveAt(index);
				Columns.Insert(index + 1, item);
				SelectedColumn = item;
			}
		}
	}
}
