namespace Selmerel.Transfer
{
    /// <summary>
    /// Base of the object readers.
    /// </summary>
    public interface IObjectProcessor
    {
    }
}
