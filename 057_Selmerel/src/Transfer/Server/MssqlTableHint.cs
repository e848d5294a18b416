namespace Selmerel.Transfer.Server;

/// <summary>
/// SQL Server table hints as written inside WITH (...); other providers drop hints.
/// </summary>
internal static class MssqlTableHint
{
    public const string NoLock     = "NOLOCK";
    public const string RowLock    = "ROWLOCK";
    public const string UpdateLock = "UPDLOCK";
    public const string ReadPast   = "READPAST";
}
