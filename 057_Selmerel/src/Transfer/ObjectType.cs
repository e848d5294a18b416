/*
 * Database object kinds from Schema to Index; Schema is the default.
 */
namespace Selmerel.Transfer
{
    public enum ObjectType
    {
        Schema,
        Table,
        Column,
        PrimaryKey,
        ForeignKey,
        Index
    }
}
