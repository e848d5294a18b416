/*
 * Builds the database write strategy a writer uses.
 */
namespace Selmerel.Transfer
{
    internal interface IWriterWithStrategy
    {
        IDbWriteStrategy BuildDbWriteStrategy();
    }
}
