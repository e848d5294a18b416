/*
 * Holds element values in a flat array indexed by element position, with a lazily created message
 * list. Referenced and child access throw NotSupportedException.
 */
namespace Selmerel.Core;

public class SlimDataObject : IEditableObject, IDataObjectWithMessages

{
    protected MessageItemList? _Messages;

    protected object[] _Value;

    public SlimDataObject(IMetaObject meta)
    {
        Meta = meta;
        
        // One slot per element of the meta.
        _Value = new object[meta.Elements.Count];
    }

    public SlimDataObject(IMetaObject meta, object value)
    {
        Meta = meta;
        
        // Always a single slot, whatever the meta's element count.
        _Value = [value];
    }

    public SlimDataObject(IMetaObject meta, object[] values)
    {
        Meta = meta;
        
        // The given array becomes the store itself, so SetValue writes show in the caller's array.
        // Null falls back to one slot per element.
        _Value = values ?? new object[meta.Elements.Count];
    }
    
    /// <summary>
    /// Created on first access. HasMessages reads the field, so checking it never creates a list.
    /// </summary>
    public MessageItemList Messages => _Messages ??= new MessageItemList();

    public bool HasMessages => _Messages is { Count: > 0 };

    public IDataObject MessageObject => new MessagesDataObject(this);

    public virtual void SetValue(int elementIndex, object value)
    {
        // An index outside the array throws IndexOutOfRangeException.
        _Value[elementIndex] = value;
    }

    public virtual object GetValue(int elementIndex)
    {
        return _Value[elementIndex];
    }

    public object this[int elementIndex]
    {
        get => GetValue(elementIndex);

        set => SetValue(elementIndex, value);
    }

    public System.Collections.IEnumerable GetChild(int childIndex)
    {
        throw new NotSupportedException();
    }

    public virtual IDataObject GetReferenced(int childIndex)
    {
        throw new NotSupportedException();
    }

    public IDataObject Parent { get; set; }
    public IMetaObject Meta { get; set; }

    public virtual bool IsReferencedNull(int referencedIndex)
    {
        throw new NotSupportedException();
    }

    public void SetReferenced(IDataObject obj, int referencedIndex)
    {
        throw new NotSupportedException();
    }
}
