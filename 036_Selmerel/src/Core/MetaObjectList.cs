using System;
using System.Collections.Generic;
using System.Xml.Serialization;
using Selmerel.Core;

namespace Selmerel.Core
{
  /// <summary>
  /// Abstract class for something that supports collections
  /// </summary>
  /// <typeparam name="T">A derived MetaObject</typeparam>
  [Serializable]
  public class MetaObjectList<T, TElement> : NamedObjectList<T>, IMetaObjectList where T : class, IMetaObject, INamed where TElement : class, IMetaElement, INamed
  {
    public MetaObjectList()
    {}

    /// <summary>
    /// Parent is set only through this constructor; lists made with the parameterless one never
    /// assign Parent to inserted items.
    /// </summary>
    public MetaObjectList(T container, bool isCaseSensitive = true) : base(isCaseSensitive)
    {
      Parent = container;
    }

    /// <summary>
    /// The object containing this dictionary. If this is a List, this is not set.
    /// </summary>
    [XmlIgnore]
    public T Parent { get; }

    protected override void OnInsert(int index, object value)
    {
      base.OnInsert(index, value);
      // Only MetaBase items get their Parent set, and inserting an item into a second list
      // overwrites its Parent.
      if (Parent != null)
      {
        if (value is MetaBase<TElement> type)
          type.Parent = Parent;
      }
    }

    string IMetaObjectList.GetAlias(int index)
    {
      return this[index].Name;
    }

    IMetaObject IMetaObjectList.this[string objectName] => this[objectName];

      int IMetaObjectList.IndexOf(string name)
      {
          return IndexOf(name);
      }
  }
}
