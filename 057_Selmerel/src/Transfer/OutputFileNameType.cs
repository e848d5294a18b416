/*
 * Ways output file names are formed; TableName is the default.
 */
namespace Selmerel.Transfer
{
    public enum OutputFileNameType
    {
        TableName,
        EntityName,
        Schema_TableName
    }
}
