namespace Selmerel.Core;

/// <summary>
/// What a shared item gives when it is read as a source: the layout of its data (Meta), the item
/// itself, and the parameters it takes.
/// </summary>
public class SourceInfo
{
    public SourceInfo(IMetaObject meta, ISharedItemInfo sharedItemInfo, IMetaObject parameters)
    {
        Meta = meta;
        SharedItemInfo = sharedItemInfo;
        Parameters = parameters;
    }

    public IMetaObject Meta { get; }

    public ISharedItemInfo SharedItemInfo { get; }

    public IMetaObject Parameters { get; }
}
