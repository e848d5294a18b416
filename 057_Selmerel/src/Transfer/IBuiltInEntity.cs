namespace Selmerel.Transfer
{
    /// <summary>
    /// Marks a data model entity that the product supplies itself (date and time dimensions).
    /// </summary>
    public interface IBuiltInEntity
    {
    }
}
