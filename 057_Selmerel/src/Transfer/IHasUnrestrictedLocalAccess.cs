namespace Selmerel.Transfer
{
    /// <summary>
    /// Marks a step that may read and write any local path, so the local access check passes it.
    /// </summary>
    public interface IHasUnrestrictedLocalAccess
    {
    }
}
