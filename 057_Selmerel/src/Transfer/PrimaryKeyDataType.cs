/*
 * Primary key data types; Integer is zero and the default.
 */
namespace Selmerel.Transfer
{
    public enum PrimaryKeyDataType
    {
        Integer,
        String,
        Boolean,
        Date,
        Guid
    }
}
