/*
 * Declares two enums nested in the partial FlowDocument class, ApplyToAllGroupsType and
 * LayoutPasteType, each with three values numbered from 0 in declaration order.
 */
using Selmerel.Core;
using Selmerel.Packaging;
using Selmerel.Transfer.Server;

namespace Selmerel.Transfer;

/// <summary>
/// Represents a data/event flows in system
/// </summary>
public abstract partial class FlowDocument : ObservedDocument, ILicensedObject, INamed, ILicensedItem, ISupportsToolbox,
    IManagesOwnDirtyFlag, IHasSharedResourcePaths, IProvidesLayout
{
    public enum ApplyToAllGroupsType
    {
        ApplyStartSame,
        ApplyStartSimilar,
        ApplyEndSimilar
    }

    public enum LayoutPasteType
    {
        Replace,
        AddMember,
        AddElements
    }
}
