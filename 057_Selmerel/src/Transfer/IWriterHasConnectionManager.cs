/*
 * Exposes the database writer connection manager a writer uses.
 */
namespace Selmerel.Transfer
{
    internal interface IWriterHasConnectionManager
    {
        DbWriterConnectionManager ConnectionManager { get; }
    }
}
