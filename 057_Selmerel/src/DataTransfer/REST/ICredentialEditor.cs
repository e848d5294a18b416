namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Abstracts the need to know the REST implementation/version
/// (cast to RestDataflowItemData*)
/// </summary>
public interface ICredentialEditor
{
    /// <summary>
    /// Sets the underlying storage instance when creating a copy for user editing
    /// </summary>
    DataflowItemDataRest? DataflowItemDataRestInstance { get; set; }
}
