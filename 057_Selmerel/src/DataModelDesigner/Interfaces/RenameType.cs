namespace DataModelDesigner.Interfaces
{
    /// <summary>
    /// Which name of an attribute a rename changes: the logical name, the physical name, or both.
    /// </summary>
    public enum RenameType
    {
        Logical,
        Physical,
        Both
    }
}
