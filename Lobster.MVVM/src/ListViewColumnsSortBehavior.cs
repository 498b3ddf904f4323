using System;
using System.ComponentModel;
using System.Windows;
using System.Windows.Controls;
using System.Windows.Interactivity;

namespace Lobster.MVVM
{
  /// <summary>
  /// Sorts a ListView by the column whose header is clicked; a second click on the same column
  /// reverses the direction.
  /// 
  /// Add to ListView beside ListViewColumnsSourceBehavior, which names the columns:
  /// 
  ///    <Interaction.Behaviors>
  ///      <mvvm:ListViewColumnsSortBehavior/>
  ///    </Interaction.Behaviors>
  /// </summary>
  public class ListViewColumnsSortBehavior : Behavior<DependencyObject>
  {
    /// <summary>
    /// Property paths to sort a column by, separated by '#'; a column without it is not sorted.
    /// </summary>
    public static readonly DependencyProperty GridViewSortPropertyNameProperty = DependencyProperty.RegisterAttached(
      "GridViewSortPropertyName", typeof(string), typeof(ListViewColumnsSortBehavior));

    public static string GetGridViewSortPropertyName(DependencyObject obj)
    {
      return (string)obj.GetValue(GridViewSortPropertyNameProperty);
    }

    public static void SetGridViewSortPropertyName(DependencyObject obj, string value)
    {
      obj.SetValue(GridViewSortPropertyNameProperty, value);
    }

    GridViewColumn lastColumn;
    ListSortDirection lastDirection;

    protected override void OnAttached()
    {
      base.OnAttached();
      var listView = AssociatedObject as ListView;
      if (listView == null)
        return;
      listView.AddHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
    }

    protected override void OnDetaching()
    {
      base.OnDetaching();
      var listView = AssociatedObject as ListView;
      if (listView == null)
        return;
      listView.RemoveHandler(GridViewColumnHeader.ClickEvent, new RoutedEventHandler(ColumnHeader_Click));
    }

    private void ColumnHeader_Click(object sender, RoutedEventArgs e)
    {
      var header = e.OriginalSource as GridViewColumnHeader;
      if (header == null || header.Column == null)
        return;

      var sortPropertyName = GetGridViewSortPropertyName(header.Column);
      if (String.IsNullOrEmpty(sortPropertyName))
        return;

      var direction = (header.Column == lastColumn && lastDirection == ListSortDirection.Ascending)
        ? ListSortDirection.Descending : ListSortDirection.Ascending;

      var items = ((ListView)sender).Items;
      items.SortDescriptions.Clear();
      foreach (var propertyName in sortPropertyName.Split('#'))
        items.SortDescriptions.Add(new SortDescription(propertyName, direction));

      lastColumn = header.Column;
      lastDirection = direction;
    }
  }
}
