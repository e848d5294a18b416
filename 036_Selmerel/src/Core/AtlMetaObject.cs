namespace Selmerel.Core;

/// <summary>
/// The meta of an ATL dataset (or of the script's variables): a flat list of ATL meta elements.
/// A command never changes the meta it gets from the command before it; AddElement returns a new
/// meta instead.
/// </summary>
public class AtlMetaObject : MetaObject
{
    /// <summary>
    /// The empty meta, used where there is no dataset or no variable.
    /// </summary>
    public static readonly AtlMetaObject Null = new AtlMetaObject();

    public AtlMetaObject() : base(string.Empty)
    {
    }

    /// <summary>
    /// Elements that are not ATL meta elements are copied into one.
    /// </summary>
    public AtlMetaObject(IEnumerable<IMetaElement> elements) : this()
    {
        foreach (var element in elements)
        {
            Elements.Add(element as AtlMetaElement ?? new AtlMetaElement(element));
        }
    }

    /// <summary>
    /// Copies the name and the elements of the given meta.
    /// </summary>
    public AtlMetaObject(IMetaObject meta) : this(meta?.Elements.Cast<IMetaElement>() ?? Enumerable.Empty<IMetaElement>())
    {
        Name = meta?.Name ?? string.Empty;
    }

    /// <summary>
    /// Returns a copy of this meta with the element inserted at index; an index below zero or past
    /// the last element appends it.
    /// </summary>
    public AtlMetaObject AddElement(IMetaElement element, int index)
    {
        var elements = Elements.Cast<IMetaElement>().ToList();

        if (index < 0 || index > elements.Count)
            elements.Add(element);
        else
            elements.Insert(index, element);

        return new AtlMetaObject(elements) { Name = Name };
    }

    /// <summary>
    /// Returns a copy of this meta with the elements appended.
    /// </summary>
    public AtlMetaObject AddElements(IEnumerable<IMetaElement> elements)
    {
        return new AtlMetaObject(Elements.Cast<IMetaElement>().Concat(elements)) { Name = Name };
    }

    /// <summary>
    /// Returns a copy of this meta with one new element of the given type appended per name.
    /// </summary>
    public AtlMetaObject AddElements(IEnumerable<string> names, DataType dataType)
    {
        return AddElements(names.Select(name => (IMetaElement)new AtlMetaElement(name, dataType)));
    }

    /// <summary>
    /// Returns a copy of this meta without the named elements; the others keep their order.
    /// </summary>
    public AtlMetaObject RemoveElements(IEnumerable<string> names)
    {
        var removed = new HashSet<string>(names);
        return new AtlMetaObject(Elements.Cast<IMetaElement>().Where(item => !removed.Contains(item.Name))) { Name = Name };
    }

    /// <summary>
    /// Returns a copy of this meta where the element named oldName is replaced, in its place, by
    /// the given element.
    /// </summary>
    public AtlMetaObject RenameElement(IMetaElement element, string oldName)
    {
        return new AtlMetaObject(Elements.Cast<IMetaElement>().Select(item => item.Name == oldName ? element : item)) { Name = Name };
    }

    /// <summary>
    /// Returns a copy of this meta where the named element stands at destinationIndex of the new
    /// order.
    /// </summary>
    public AtlMetaObject MoveElement(string name, int destinationIndex)
    {
        var elements = Elements.Cast<IMetaElement>().ToList();
        var index = elements.FindIndex(item => item.Name == name);
        var element = elements[index];

        elements.RemoveAt(index);
        elements.Insert(destinationIndex, element);

        return new AtlMetaObject(elements) { Name = Name };
    }

    /// <summary>
    /// Returns a meta of the named elements only, in the order the names are given.
    /// </summary>
    public AtlMetaObject SelectElements(IEnumerable<string> names)
    {
        return new AtlMetaObject(names.Select(name => Elements[name])) { Name = Name };
    }

    /// <summary>
    /// Returns a meta of every element except the named ones, in their order.
    /// </summary>
    public AtlMetaObject SelectElementsExcept(IEnumerable<string> names)
    {
        return RemoveElements(names);
    }
}
