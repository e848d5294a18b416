/*
 * Presents a single referenced object under another meta as an IEditableObject that supports only
 * referenced-object access; element and child access throw NotSupportedException. The constructor
 * makes the wrapper the wrapped object's parent.
 */
namespace Selmerel.Core;

public class SimpleWrapperObject: IEditableObject
{
    private IDataObject _Referenced;

    public SimpleWrapperObject(IMetaObject meta, IEditableObject referenced)
    {
        Meta = meta;
        _Referenced = referenced;

        referenced.Parent = this;
    }

    public void SetReferenced(IDataObject obj, int index)
    {
        // The index is ignored because there is only one slot; no parent is set on the new object.
        _Referenced = obj;
    }

    public void SetValue(int elementIndex, object val)
    {
        throw new NotSupportedException();
    }

    public IDataObject Parent { get; set; }
    public IMetaObject Meta { get; set; }

    public object GetValue(int elementIndex)
    {
        throw new NotSupportedException();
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

    public IDataObject GetReferenced(int childIndex)
    {
        // Every index returns the same wrapped object.
        return _Referenced;
    }

    public bool IsReferencedNull(int referencedIndex)
    {
        return _Referenced == null;
    }
}
