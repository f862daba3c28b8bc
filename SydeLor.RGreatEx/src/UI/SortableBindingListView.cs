/*
 * Adds sorting by any property descriptor to BindingList. ApplySortCore sorts the underlying list
 * in place with a reflection-based PropertyComparer and records the sort state returned by the
 * Core properties. Every sort change raises a Reset notification.
 */
using System;
using System.Collections;
using System.Collections.Generic;
using System.ComponentModel;
using System.Reflection;

namespace SydeLor.RGreatEx.UI
{
  // Criei está classe devido ao sistema de binding da microsoft não ser sortable.
  public class SortableBindingListView<T> : BindingList<T>
  {
    private bool isSorted;
    private ListSortDirection sortDirection;
    private PropertyDescriptor sortProperty;

    protected override bool SupportsSortingCore
    {
      get 
      {
        return true;
      }
    }

    protected override ListSortDirection SortDirectionCore
    {
      get 
      { 
        return sortDirection;
      }
    }

    protected override PropertyDescriptor SortPropertyCore
    {
      get 
      {
        return sortProperty;
      }
    }

    protected override bool IsSortedCore
    {
      get 
      {
        return isSorted;
      }
    }

    protected override void ApplySortCore(PropertyDescriptor property, ListSortDirection direction)
    {
      // Sorting works only when the backing Items collection is a List<T>; otherwise nothing is
      // sorted and isSorted stays false, but the property and direction are still recorded.
      List<T> items = Items as List<T>;
      if (items != null)
      {
        PropertyComparer<T> pc = new PropertyComparer<T>(property, direction);
        items.Sort(pc);
        isSorted = true;
      }
      else
        isSorted = false;

      sortProperty = property;
      sortDirection = direction;

      // A Reset with index -1 reports that the whole list changed, not a single item.
      OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
    }
      
    protected override void RemoveSortCore()
    {
      // Only clears the flag; the items keep their current sorted order.
      isSorted = false;
      OnListChanged(new ListChangedEventArgs(ListChangedType.Reset, -1));
    }

    private class PropertyComparer<TP> : IComparer<TP>
    {
      private readonly PropertyDescriptor property;
      private readonly ListSortDirection direction;

      public PropertyComparer(PropertyDescriptor property, ListSortDirection direction)
      {
        this.property = property;
        this.direction = direction;
      }

      public int Compare(TP xWord, TP yWord)
      {
        // Both values are read by property name on each item's runtime type.
        object xValue = GetPropertyValue(xWord, property.Name);
        object yValue = GetPropertyValue(yWord, property.Name);

        if (direction == ListSortDirection.Ascending)
          return CompareAscending(xValue, yValue);

        return CompareDescending(xValue, yValue);
      }

      public bool Equals(TP xWord, TP yWord)
      {
        return xWord.Equals(yWord);
      }

      public int GetHashCode(TP obj)
      {
        return obj.GetHashCode();
      }

      private static int CompareAscending(object x, object y)
      {
        // Uses the value's own IComparable when it has one; for example x = 3 and y = 5 gives a
        // negative result, so 3 sorts before 5.
        if (x is IComparable)
          return ((IComparable) x).CompareTo(y);

        // Equal values, including two nulls, compare as 0 before falling back to Comparer.Default.
        if (object.Equals(x, y))
          return 0;

        return Comparer.Default.Compare(x, y);
      }

      private static int CompareDescending(object x, object y)
      {
        // Negates the ascending result, so 3 against 5 becomes positive and 5 sorts first.
        return -CompareAscending(x, y);
      }

      private static object GetPropertyValue(TP value, string property)
      {
        // Looks up the public property of that name on the object's actual type for each
        // comparison.
        PropertyInfo pi = value.GetType().GetProperty(property);
        return pi.GetValue(value, null);
      }
    }
  }
}
