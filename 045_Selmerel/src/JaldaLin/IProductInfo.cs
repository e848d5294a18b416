namespace JaldaLin
{
    /// <summary>
    /// Marks a product summary shown on the update screen.
    /// </summary>
    public interface IProductInfo
    {
    }
}
