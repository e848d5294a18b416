/*
 * Rewrites rows of an SQLite full-text index table, named by DbInfo, when a file is moved or
 * renamed. A move changes FilePath on every row with the old path, inside one transaction. A
 * rename runs three parameterized updates on one shared connection and transaction. First the
 * FlowDocument row gets the new Name, then the file's other rows get the new Parent, except
 * FlowDocument and Field rows, and then the FlowDocument row gets Keywords built from the new
 * name. Commit comes last, so the three updates persist together.
 */
using Selmerel.Core;
using Selmerel.Database;
using Selmerel.Transfer;
using System.Data.SQLite;
using System.Data;

namespace Selmerel.FullTextSearch;

/// <summary>
/// Provides functionality to update and manage the SQLite FTS index.
/// </summary>
internal class SQLiteFTSUpdateManager : IHasDbInfo
{
    /// <summary>
    /// Gets or sets the database information.
    /// </summary>
    public DatabaseInfo DbInfo { get; set; }

    /// <summary>
    /// Initializes a new instance of the <see cref="SQLiteFTSUpdateManager"/> class.
    /// </summary>
    /// <param name="dBInfo">The database information.</param>
    public SQLiteFTSUpdateManager(DatabaseInfo dBInfo)
    {
        DbInfo = dBInfo;
    }

    /// <summary>
    /// Updates the file path in the FTS index.
    /// </summary>
    /// <param name="newFilePath">The new file path.</param>
    /// <param name="previousFilePath">The previous file path.</param>
    public void UpdateFilePath(string newFilePath, string previousFilePath)
    {
        // The SQL text, the type declarations and the value binding all read from this one array,
        // so the values array must line up with it index by index.
        string[] names = ["@newFilePath", "@previousFilePath"];

        // The cast assumes DbInfo's provider is the SQLite one; any other provider throws
        // InvalidCastException here.
        SqliteDbProvider provider = (SqliteDbProvider) DbInfo.GetProvider();

        // The table name is spliced into the SQL text because parameters can only stand for
        // values; the paths go in as parameters. Rows of every Type that carry the previous path
        // are moved.
        string sqlUpdateFilePath = $"UPDATE {DbInfo.TableName} " +
                                   $"SET FilePath = {names[0]} " +
                                   $"WHERE FilePath = {names[1]}";

        using IDbConnection connection = DbInfo.CreateAndOpenConnection();
        using IDbTransaction transaction = connection.BeginTransaction();
        using SQLiteCommand cmd = (SQLiteCommand) provider.CreateCommand(sqlUpdateFilePath, connection, transaction);

        // Each parameter is declared as NVarChar before any value is set.
        foreach (string name in names)
        {
            provider.AddParameterType(cmd, name, CoreDbType.NVarChar);
        }

        // The order matches names: newFilePath binds to @newFilePath and previousFilePath binds to
        // @previousFilePath.
        object[] values = [newFilePath, previousFilePath];

        provider.SetParameterValues(cmd, names, values);
        provider.ExecuteNonQuery(cmd);

        // If Commit is not reached, the transaction is disposed uncommitted and the update does
        // not persist.
        transaction.Commit();
    }

    /// <summary>
    /// Sets the Parent column on the renamed file's child rows. It uses the caller's connection and
    /// transaction and does not commit, so the change only lasts once UpdateFileName commits.
    /// </summary>
    private void UpdateParentName(string filePath, string newFileName, SqliteDbProvider provider, IDbConnection connection, IDbTransaction transaction)
    {
        string[] names = ["@newFileName", "@filePath", "@Document", "@flow"];

        string sqlUpdateParent = $"UPDATE {DbInfo.TableName} " +
                                 $"SET Parent = {names[0]} " +
                                 $"WHERE FilePath = {names[1]} " +
                                 $"AND Type != {names[2]} " +
                                 $"AND Type != {names[3]}";

        using SQLiteCommand cmd = (SQLiteCommand)provider.CreateCommand(sqlUpdateParent, connection, transaction);

        foreach (string name in names)
        {
            provider.AddParameterType(cmd, name, CoreDbType.NVarChar);
        }

        // Both Type filters bind enum member names as strings. A row changes only if its Type is
        // neither "FlowDocument" nor "Field", so a FlowDocument row keeps its Parent.
        object[] values = [newFileName, filePath, nameof(ObjectTreeSearchType.FlowDocument), nameof(ObjectTreeSearchType.Field)];

        provider.SetParameterValues(cmd, names, values);
        provider.ExecuteNonQuery(cmd);
    }

    /// <summary>
    /// Rewrites the Keywords column of the file's FlowDocument row. It uses the caller's
    /// transaction and leaves the commit to the caller.
    /// </summary>
    private void UpdateKeywords(string filePath, string newFileName, SqliteDbProvider provider, IDbConnection connection, IDbTransaction transaction)
    {
        string[] names = ["@keywords", "@filePath", "@Document"];

        string sqlUpdateKeywords = $"UPDATE {DbInfo.TableName} " +
                                   $"SET Keywords = {names[0]} " +
                                   $"WHERE FilePath = {names[1]} " +
                                   $"AND Type = {names[2]}";

        using SQLiteCommand cmd = (SQLiteCommand)provider.CreateCommand(sqlUpdateKeywords, connection, transaction);

        foreach (string name in names)
        {
            provider.AddParameterType(cmd, name, CoreDbType.NVarChar);
        }
        
        // The keywords are derived from the new file name by SearchQueryHandler rather than passed
        // in, so they follow the renamed name.
        object[] values = [SearchQueryHandler.CreateSearchKeywordsFromFileName(newFileName), filePath, nameof(ObjectTreeSearchType.FlowDocument)];

        provider.SetParameterValues(cmd, names, values);
        provider.ExecuteNonQuery(cmd);
    }

    /// <summary>
    /// Updates the file name in the FTS index.
    /// </summary>
    /// <param name="filePath">The file path.</param>
    /// <param name="newFileName">The new file name.</param>
    public void UpdateFileName(string filePath, string newFileName)
    {
        SqliteDbProvider provider = (SqliteDbProvider) DbInfo.GetProvider();

        using IDbConnection connection = DbInfo.CreateAndOpenConnection();
        using IDbTransaction transaction = connection.BeginTransaction();

        // Only the FlowDocument row of this file receives the new Name; the two helpers below
        // handle the other columns.
        string[] names = ["@newFileName", "@filePath", "@Document"];

        string sqlUpdateFileName = $"UPDATE {DbInfo.TableName} " +
                                   $"SET Name = {names[0]} " +
                                   $"WHERE FilePath = {names[1]} " +
                                   $"AND Type = {names[2]}";

        // This command is disposed before the helpers create their own commands on the same
        // connection.
        using (SQLiteCommand cmd = (SQLiteCommand)provider.CreateCommand(sqlUpdateFileName, connection, transaction))
        {
            foreach (string name in names)
            {
                provider.AddParameterType(cmd, name, CoreDbType.NVarChar);
            }

            object[] values = [newFileName, filePath, nameof(ObjectTreeSearchType.FlowDocument)];

            provider.SetParameterValues(cmd, names, values);
            provider.ExecuteNonQuery(cmd);
        }

        // The helpers share this connection and transaction, so if any update throws before
        // Commit, none of the three persists.
        UpdateParentName(filePath, newFileName, provider, connection, transaction);
        UpdateKeywords(filePath, newFileName, provider, connection, transaction);

        transaction.Commit();
    }
}
