using System;
using System.Collections.ObjectModel;
using System.Collections.Specialized;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Controls.Primitives;
using System.Windows.Data;
using System.Windows.Media;
using Lobster.MVVM.Converters;
using Lobster.MVVM.VM;
using System.Windows.Interactivity;

namespace Lobster.MVVM
{
  /// <summary>
  /// Behavior to dynamically fill column collection of a ListView object.
  /// 
  /// Add to ListView using following code:
  /// 
  ///    <Interaction.Behaviors>
  ///      <mvvm:ListViewColumnsSourceBehavior ColumnsSource="{Binding Columns}"/>
  ///    </Interaction.Behaviors>
  /// </summary>
  public class ListViewColumnsSourceBehavior : Behavior<DependencyObject>
  {
    #region ColumnsSource dependency property

    /// <summary>
    /// ObservableCollection of ColumnHeaders to load.
    /// </summary>
    public static readonly DependencyProperty ColumnsSourceProperty = DependencyProperty.Register(
      "ColumnsSource", typeof(ObservableCollection<ColumnHeaderVM>), typeof(ListViewColumnsSourceBehavior),
      new FrameworkPropertyMetadata(ColumnsSourceCallback));

    /// <summary>
    /// ObservableCollection of ColumnHeaders to load.
    /// </summary>
    public ObservableCollection<ColumnHeaderVM> ColumnsSource
    {
      get { return (ObservableCollection<ColumnHeaderVM>)GetValue(ColumnsSourceProperty); }
      set { SetValue(ColumnsSourceProperty, value); }
    }

    /// <summary>
    /// DependencyProperty callback.
    /// </summary>
    private static void ColumnsSourceCallback(DependencyObject sender, DependencyPropertyChangedEventArgs e)
    {
      // Callbacks fire on the static property for any owner; a sender of another type is ignored.
      var obj = sender as ListViewColumnsSourceBehavior;
      if (obj == null)
        return;

      obj.ColumnsSourceCallback(e);
    }

    /// <summary>
    /// DependencyProperty instance callback.
    /// </summary>
    /// <param name="e"></param>
    private void ColumnsSourceCallback(DependencyPropertyChangedEventArgs e)
    {
      // Handlers are removed from the old collection and its headers first, so a replaced
      // collection no longer rebuilds this view.
      ObservableCollection<ColumnHeaderVM> octOld = (ObservableCollection<ColumnHeaderVM>)e.OldValue;
      if (octOld != null)
      {
        octOld.CollectionChanged -= HeaderItems_CollectionChanged;

        foreach (ColumnHeaderVM hi in octOld)
        {
          if (hi == null)
            continue;

          hi.PropertyChanged -= hi_PropertyChanged;
        }
      }

      ObservableCollection<ColumnHeaderVM> octNew = (ObservableCollection<ColumnHeaderVM>)e.NewValue;
      // Columns are rebuilt before subscribing, so a null collection still runs through
      // UpdateColumns and the view is left unchanged.
      UpdateColumns(octNew);
      if (octNew != null)
      {
        octNew.CollectionChanged += HeaderItems_CollectionChanged;

        foreach (ColumnHeaderVM hi in octNew)
        {
          if (hi == null)
            continue;

          hi.PropertyChanged += hi_PropertyChanged;
        }
      }
    }

    #endregion

    #region Overriden methods
    /// <summary>
    /// Initialize behavior.
    /// </summary>
    protected override void OnAttached()
    {
      base.OnAttached();
      // A ColumnsSource set before the behavior was attached gets its columns now.
      UpdateColumns(ColumnsSource);
    }

    /// <summary>
    /// Re-create ListView's GridView when our properties are changed.
    /// </summary>
    private void hi_PropertyChanged(object sender, PropertyChangedEventArgs e)
    {
      // Any property change on any header, even one not used for layout, rebuilds every column.
      UpdateColumns(ColumnsSource);
    }

    /// <summary>
    /// Re-create ListView's GridView when our properties are changed.
    /// </summary>
    private void HeaderItems_CollectionChanged(object sender, NotifyCollectionChangedEventArgs e)
    {
      // A Reset carries no OldItems, so header handlers could not be detached; Reset is rejected
      // instead.
      if (e.Action == NotifyCollectionChangedAction.Reset)
      {
        // shouldn't be used so far
        throw new System.NotImplementedException();
      }

      // The whole GridView is rebuilt on every add, remove, move or replace, not patched per
      // column.
      UpdateColumns((ObservableCollection<ColumnHeaderVM>)sender);

      // Removed headers are unsubscribed so their later changes no longer rebuild this view.
      if (e.OldItems != null)
      {
        foreach (var item in e.OldItems)
        {
          if (item == null)
            continue;

          var curItem = (ColumnHeaderVM)item;
          curItem.PropertyChanged -= hi_PropertyChanged;
        }
      }

      if (e.NewItems != null)
      {
        foreach (object item in e.NewItems)
        {
          if (item == null)
            continue;

          var curItem = (ColumnHeaderVM)item;
          curItem.PropertyChanged += hi_PropertyChanged;
        }
      }
    }
    
    /// <summary>
    /// Create new GridView and put it into ListView object..
    /// </summary>
    /// <param name="inCols">Source collection with ColumnHeaderVM elements.</param>
    private void UpdateColumns(ObservableCollection<ColumnHeaderVM> inCols)
    {
      // A fresh GridView each time means old columns and templates are never reused.
      var gridView = new GridView();

      GridViewColumnCollection columns = gridView.Columns;
      // With no source the method returns before touching the ListView, so the previous columns
      // stay; before the behavior is attached there is no ListView, and OnAttached builds them.
      if (inCols == null || AssociatedObject == null)
        return;

      // add each enabled column to column list
      foreach (ColumnHeaderVM colHeaderVM in inCols)
      {
        // A null entry is not skipped here and would throw; null checks exist only when
        // subscribing.
        if (!colHeaderVM.Enabled)
          continue;

        // SignsGroup is tested first, so it wins whatever SourceProperty and IconProperty hold.
        if (colHeaderVM.ItemType == ColumnHeaderVM.Type.SignsGroup)
        {
          AddSignsGroup(columns, colHeaderVM);
        }
        else if (colHeaderVM.SourceProperty != null && colHeaderVM.IconProperty == null)
        {
          // A column with no SourceProperty that is not a SignsGroup is silently left out.
          AddSimpleRow(columns, colHeaderVM);
        }
        else if (colHeaderVM.SourceProperty != null && colHeaderVM.IconProperty != null)
        {
          AddIconAndTextRow(columns, colHeaderVM);
        }
      }

      // AssociatedObject is declared as DependencyObject but must be a ListView, or this cast
      // throws.
      var listView = (ListView)AssociatedObject;
      listView.View = gridView;
    }

    /// <summary>
    /// Add new group of signs, eg. Attributes, to GridView.
    /// </summary>
    private void AddSignsGroup(GridViewColumnCollection columns, ColumnHeaderVM hi)
    {
      var nameHeader = new GridViewColumn();
      nameHeader.Header = hi.DisplayName;

      var nameTemplate = new DataTemplate();
      var signBrush = new SolidColorBrush();
      // Each mark's fill binds to a Color property on the item inside the SourceProperty
      // collection, not on the row.
      BindingOperations.SetBinding(
        signBrush,
        SolidColorBrush.ColorProperty,
        CreatePropertyBinding("Color", ColumnHeaderVM.Type.Standard));

      var rectangle = new FrameworkElementFactory(typeof(Border));
      rectangle.SetValue(Border.BackgroundProperty, signBrush);
      rectangle.SetValue(Border.BorderBrushProperty, new SolidColorBrush(Colors.Black));
      rectangle.SetValue(Border.BorderThicknessProperty, new Thickness(1));
      rectangle.SetValue(Border.CornerRadiusProperty, new CornerRadius(3));
      rectangle.SetValue(FrameworkElement.HeightProperty, 12d);
      rectangle.SetValue(FrameworkElement.MarginProperty, new Thickness(1));

      // Create the ItemTemplate
      var itemDataTemplate = new DataTemplate();
      itemDataTemplate.VisualTree = rectangle;

      var itemsPanelTemplate = new ItemsPanelTemplate();
      // One row means all marks share the cell width equally, side by side.
      var stackPanelFactory = new FrameworkElementFactory(typeof(UniformGrid));
      stackPanelFactory.SetValue(UniformGrid.RowsProperty, 1);
      itemsPanelTemplate.VisualTree = stackPanelFactory;

      var colorsItems = new FrameworkElementFactory(typeof(ItemsControl));

      colorsItems.SetValue(ItemsControl.ItemTemplateProperty, itemDataTemplate);
      colorsItems.SetValue(ItemsControl.ItemsPanelProperty, itemsPanelTemplate);
      colorsItems.SetBinding(
        ItemsControl.ItemsSourceProperty,
        CreatePropertyBinding(hi.SourceProperty, ColumnHeaderVM.Type.Standard));

      nameTemplate.VisualTree = colorsItems;

      nameHeader.CellTemplate = nameTemplate;

      columns.Add(nameHeader);
    }

    /// <summary>
    /// Add new simple text row to GridView.
    /// </summary>
    private void AddSimpleRow(GridViewColumnCollection columns, ColumnHeaderVM hi)
    {
      var nameHeader = new GridViewColumn();
      nameHeader.Header = hi.DisplayName;
      // Sorting uses SortDescription when set, otherwise the displayed property path; sign groups
      // get no sort name.
      ListViewColumnsSortBehavior.SetGridViewSortPropertyName(nameHeader, (hi.SortDescription ?? hi.SourceProperty));

      var nameTemplate = new DataTemplate();

      var colorText = new FrameworkElementFactory(typeof(TextBlock));
      colorText.SetBinding(TextBlock.TextProperty, CreatePropertyBinding(hi.SourceProperty, hi.ItemType));
      // Memory sizes are right-aligned so digits line up down the column.
      if (hi.ItemType == ColumnHeaderVM.Type.MemSize)
      {
        colorText.SetValue(TextBlock.TextAlignmentProperty, TextAlignment.Right);
      }

      nameTemplate.VisualTree = colorText;

      nameHeader.CellTemplate = nameTemplate;

      columns.Add(nameHeader);
    }

    /// <summary>
    /// Add new GridViewColumn with Icon and text to GridView.
    /// </summary>
    private void AddIconAndTextRow(GridViewColumnCollection columns, ColumnHeaderVM hi)
    {
      var nameHeader = new GridViewColumn();
      nameHeader.Header = hi.DisplayName;
      ListViewColumnsSortBehavior.SetGridViewSortPropertyName(nameHeader, (hi.SortDescription ?? hi.SourceProperty));

      var nameTemplate = new FrameworkElementFactory(typeof(StackPanel));
      nameTemplate.SetValue(StackPanel.OrientationProperty, Orientation.Horizontal);

      var imgName = new FrameworkElementFactory(typeof(Image));
      // The icon never gets a converter, whatever the column type.
      imgName.SetBinding(Image.SourceProperty, CreatePropertyBinding(hi.IconProperty, ColumnHeaderVM.Type.Standard));
      nameTemplate.AppendChild(imgName);

      var lblName = new FrameworkElementFactory(typeof(Label));
      lblName.SetBinding(Label.ContentProperty, CreatePropertyBinding(hi.SourceProperty, hi.ItemType));
      nameTemplate.AppendChild(lblName);

      var dataTemplate = new DataTemplate();
      dataTemplate.VisualTree = nameTemplate;
      nameHeader.CellTemplate = dataTemplate;

      columns.Add(nameHeader);
    }

    /// <summary>
    /// Create property binding for speciefied property inside DataContext.
    /// </summary>
    /// <param name="propName">Path for binding.</param>
    /// <param name="itemType">Type of item.</param>
    /// <returns>New binding for property.</returns>
    private static BindingBase CreatePropertyBinding(string propName, ColumnHeaderVM.Type itemType)
    {
      // Bindings are one way because the cells only display values.
      var nameBinding = new Binding();
      nameBinding.Path = new PropertyPath(propName);
      nameBinding.Mode = BindingMode.OneWay;

      // Only MemSize gets a converter; every other type binds the raw value.
      switch (itemType)
      {
        case ColumnHeaderVM.Type.MemSize:
          nameBinding.Converter = new MemorySizeConverter();
          break;

        default:
          break;
      }

      return nameBinding;
    }

    /// <summary>
    /// Detach behavior.
    /// </summary>
    protected override void OnDetaching() 
    {
      // Unhooks the source and its headers as a change to null would, so they no longer keep
      // this behavior and its ListView alive or rebuild it.
      ColumnsSourceCallback(new DependencyPropertyChangedEventArgs(ColumnsSourceProperty, ColumnsSource, null));
      base.OnDetaching();
    }
    #endregion
  }
}
