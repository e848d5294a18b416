/*
 * Eight data store kinds, File as 0 and Other as 7.
 */
namespace Selmerel.Transfer.Metadata
{
    public enum CmDataStoreType
    {
        File,
        EDI,
        XML,
        DbTable,
        MQ,
        WebService,
        Application,
        Other,
    }
}
