using System;

namespace SydeLor.RGreatEx.UI
{
  /// <summary>
  /// Элемент <see cref="JetBrains.CommonControls.ComboBoxWithEnumerator"/>.
  /// </summary>
  public class ComboBoxItem<TValue> : IEquatable<ComboBoxItem<TValue>>
  {
    private readonly string name_;
    private readonly TValue value_;

    public ComboBoxItem(string name, TValue value)
    {
      name_ = name;
      value_ = value;
    }

    public string Name
    {
      get
      {
        return name_;
      }
    }

    public TValue Value
    {
      get
      {
        return value_;
      }
    }

    public override string ToString()
    {
      // The combo box displays this text.
      return Name;
    }

    public bool Equals(ComboBoxItem<TValue> comboBoxItem)
    {
      if (comboBoxItem == null) return false;
      return Equals(Name, comboBoxItem.Name);
    }

    // If you implement IEquatable<T>, you should also override the base class implementations of Object.Equals(Object) and GetHashCode so that their behavior is consistent with that of the IEquatable<T>.Equals method.
    public override bool Equals(object obj)
    {
      // Equal references give true even when Name is null.
      if (ReferenceEquals(this, obj)) return true;
      return Equals(obj as ComboBoxItem<TValue>);
    }

    public override int GetHashCode()
    {
      // A null name hashes to 0 so items without a name still match each other.
      return Name != null
               ? Name.GetHashCode()
               : 0;
    }
  }
}
