namespace Selmerel.Transfer
{
    /// <summary>
    /// Marks item data whose maps are anchored to the outbound record of the first set action it
    /// depends on, ahead of any user anchor.
    /// </summary>
    public interface IAnchorsToTopInbound
    {
    }
}
