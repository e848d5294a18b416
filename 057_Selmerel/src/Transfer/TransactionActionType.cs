/*
 * Transaction action kinds; None is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum TransactionActionType
    {
        None,
        Add,
        Update,
        Remove,
        Rename,
        BoundsChange,
        RefreshMeta,
        MappingModeChange,
        SourceRoleChange,
        AddToView,
        RemoveFromView,
        MoveInView,
        AddView,
        RemoveView,
        ChangeSelectedView,
        RenameView,
        CacheUpdate,
        Comment,
        ChangeDbInfo,
        UpdateDocumentDescription,
        /// <summary>
        /// From here the members run alphabetically but keep ordinals by position, so AddedToView
        /// is 20, and inserting any member earlier renumbers all that follow.
        /// </summary>
        AddedToView,
        Copy,
        CreateLink,
        Cut,
        ElementRenamed,
        Extract,
        Insert,
        Move,
        PropertyChange,
        RefreshNode,
        RemoveAllActions,
        RenameActionTemplate,
        SchedulerTaskAdded,
        ViewAdded,
        ViewRemoved,
        ViewRenamed
    }
}
