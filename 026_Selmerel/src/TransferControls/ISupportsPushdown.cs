namespace Selmerel.TransferControls
{
    /// <summary>
    /// A document window whose flow can be checked for pushdown.
    /// </summary>
    public interface ISupportsPushdown
    {
    }
}
