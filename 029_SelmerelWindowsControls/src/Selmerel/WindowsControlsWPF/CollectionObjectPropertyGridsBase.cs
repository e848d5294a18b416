/*
 * Lets a property grid show a CP object's elements as if they were ordinary properties. The
 * abstract base implements ICustomTypeDescriptor by passing everything except properties to
 * TypeDescriptor. CPObjectCustomizedForPG builds one CollectionPropertyDescriptor per element,
 * dropping excluded columns and setting each one's read-only state.
 */
using System.ComponentModel;

namespace Selmerel.WindowsControlsWPF;

public abstract class CollectionObjectPropertyGridsBase : ICustomTypeDescriptor
{
	public abstract PropertyDescriptorCollection GetProperties();
	public string GetClassName()
	{
		// The true argument makes TypeDescriptor skip this object's own custom descriptor, which
		// avoids calling back into these methods endlessly.
		return TypeDescriptor.GetClassName(this, true);
	}

	public AttributeCollection GetAttributes()
	{
		return TypeDescriptor.GetAttributes(this, true);
	}

	public string GetComponentName()
	{
		return TypeDescriptor.GetComponentName(this, true);
	}

	public TypeConverter GetConverter()
	{
		return TypeDescriptor.GetConverter(this, true);
	}

	public EventDescriptor GetDefaultEvent()
	{
		return TypeDescriptor.GetDefaultEvent(this, true);
	}

	public PropertyDescriptor GetDefaultProperty()
	{
		return TypeDescriptor.GetDefaultProperty(this, true);
	}

	public object? GetEditor(Type editorBaseType)
	{
		return TypeDescriptor.GetEditor(this, editorBaseType, true);
	}

	public EventDescriptorCollection GetEvents(Attribute[]? attributes)
	{
		return TypeDescriptor.GetEvents(this, attributes, true);
	}

	public EventDescriptorCollection GetEvents()
	{
		return TypeDescriptor.GetEvents(this, true);
	}

	public object GetPropertyOwner(PropertyDescriptor? pd)
	{
		// Every descriptor is evaluated against this wrapper itself.
		return this;
    }

    public PropertyDescriptorCollection GetProperties(Attribute[]? attributes)
    {
        // The attribute filter is ignored, and every call returns the full set.
        return GetProperties();
    }
}
//Custom Collection Object Customized PG
public class CPObjectCustomizedForPG : CollectionObjectPropertyGridsBase
{
	private readonly Core.CPObject _cpObject;
	private readonly Core.CPMetaObject _metaCpObject;
	private Core.CPTopObject? _cpTopObject;

	public bool AllowEdit { get; set; } = true;

	public bool IsReadOnly { get; set; } = true;

	public CPObjectCustomizedForPG(Core.CPTopObject _obj)
	{
		_cpTopObject = _obj;
		_cpObject = _obj;
		_metaCpObject = _obj.Meta;
	}

	public System.Collections.Hashtable? ExcludeList { get; set; }

    public System.Collections.Hashtable? ReadOnlyList { get; set; }

    /// <summary>
    /// Meta elements are read at the same index as the object's elements, so both lists must line
    /// up. A column is editable only when AllowEdit is true, IsReadOnly is false and the column is
    /// absent from ReadOnlyList. With the default settings, every property is read-only.
    /// </summary>
    public override PropertyDescriptorCollection GetProperties()
    {
        PropertyDescriptorCollection pdc = new PropertyDescriptorCollection(null);
        for (int i = 0; i < _cpObject.Elements.Count; i++)
        {
            // Any non-null Hashtable entry for the column name excludes that column; the value
            // itself is not examined.
            if (ExcludeList != null && ExcludeList[_metaCpObject.Elements[i].ColumnName] != null)
                continue;

            CollectionPropertyDescriptor pd = new CollectionPropertyDescriptor(_cpObject.Elements[i], _metaCpObject.Elements[i], _cpObject, AllowEdit);

            if(AllowEdit)
            {
                pd.ReadOnly = IsReadOnly;
            }

            if(ReadOnlyList != null && ReadOnlyList[_metaCpObject.Elements[i].ColumnName] != null)
            {
                pd.ReadOnly = true;
            }

            pdc.Add(pd);
        }
        return pdc;
    }
}
