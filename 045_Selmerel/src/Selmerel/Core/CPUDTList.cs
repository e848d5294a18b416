/*
 * Keeps user-defined types in a CollectionBase list plus _NameHash, a table from type name to
 * instance. Add writes to both, and the set, remove and clear hooks update the table, so name
 * lookups follow the list. Lookup by data type scans the list instead of using the table.
 */
using System;
using System.Collections;
using System.Xml.Serialization;
using Selmerel.Localization;

namespace Selmerel.Core
{
  /// <summary>
  /// A list of user-defined data types.
  /// </summary>
  [Serializable]
  public class CPUDTList : CollectionBase
  {
    private CPMetaModel _MetaModel;

    public CPUDT this[int index]
    {
      get { return (CPUDT) List[index]; }
      set { List[index] = value; }
    }

    public CPUDT this[string name]
    {
      get
      {
	// A name lookup returns only types added through Add or the indexer; an unknown name
	// throws rather than returning null.
	CPUDT udt = (CPUDT) _NameHash[name];
	if (udt == null)
	{
	  throw new CPException(
	    string.Format(Localizable.Messages.UserdefinedTypeP0NotFound.Text, name));
	}
	return udt;
      }
    }

    [XmlIgnore]
    public CPMetaModel MetaModel
    {
      get { return _MetaModel; }
      set { _MetaModel = value; }
    }


    /// <summary>
    /// Returns the first type in list order with that DataType, and throws CPException if none has
    /// it.
    /// </summary>
    public CPUDT this[DataType dataType]
    {
      get
      {
	    foreach (CPUDT udt in this)
	    {
	      if (udt.DataType == dataType)
		  {
	        return udt;
		  }
        }
		throw new CPException(string.Format(Localizable.Messages.UserdefinedTypeNotFoundForP0.Text, dataType));
	}
    }

    public void Add(CPUDT udt)
    {
      List.Add(udt);
      // Hashtable.Add throws on a name that is already present or null, after the item has already
      // been appended to the list.
      _NameHash.Add(udt.Name, udt);
    }

    protected override void OnSetComplete(int index, object oldValue, object newValue)
    {
      RemoveName(oldValue as CPUDT);
      CPUDT udt = newValue as CPUDT;
      if (udt != null)
      {
        _NameHash[udt.Name] = udt;
      }
    }

    protected override void OnRemoveComplete(int index, object value)
    {
      RemoveName(value as CPUDT);
    }

    protected override void OnClearComplete()
    {
      _NameHash.Clear();
    }

    private void RemoveName(CPUDT udt)
    {
      // The name is dropped only while it still maps to this instance. So removing one of two
      // types that share a name leaves the entry alone if the other type holds it.
      if (udt != null && _NameHash[udt.Name] == udt)
      {
        _NameHash.Remove(udt.Name);
      }
    }

    private readonly Hashtable _NameHash = new Hashtable();
  }
}
