namespace Selmerel.TransferControls
{
    /// <summary>
    /// Which view a ProfileViewer shows; setting it shows that view at once.
    /// </summary>
    public enum ViewType
    {
        TransferInfo,
        DataQuality,
        FieldProfile,
        RecordDetail
    }
}
