namespace Selmerel.Transfer
{
    /// <summary>
    /// What an undoable change of an analytics document did; the undo of a transaction flips or
    /// swaps by this type.
    /// </summary>
    public enum AnalyticsActionType
    {
        AddView,
        RemoveView,
        MoveView,
        RenameView,
        ChangeView,
        CardAdded,
        CardDeleted,
        CardDropped,
        CardRemoved,
        CardMoved,
        CardResized,
        CardRenamed,
        CardExpanded,
        CardMinimized,
        DocumentCardAdded,
        DocumentItemAdded,
        ItemMoved,
        AddField,
        DeleteField,
        RenameField,
        PropertyChanged,
        FormatChanged,
        LayoutChanged,
        DataSourceChanged,
        DependentChanged,
        ModelPropertiesChanged,
        ChampionModelSelected,
        ChampionModelUnselected,
        ExpandButtonPressed,
        SeeLessButtonPressed,
        RefreshSideViewControls,
        Delete,
        Undo,
    }
}
