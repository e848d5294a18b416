/*
 * Holds what one query run needs: the command batches, the connection, the transfer monitor, the
 * database info and a message. It can also replace a single natural-language command with SQL
 * generated by the database provider. DbInfo must be set before ConvertNaturalLanguageToSql is
 * called.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.RegularExpressions;
using Selmerel.Core;
using Selmerel.ServerManager;

namespace Selmerel.QueryEditor;

internal class QueryContext
{
    public List<string>              Commands = [];
    public IDbConnection             Connection;
    public TransferMonitor           Controller;
    public DatabaseInfo              DbInfo;
    public string                    Message = string.Empty;

    public QueryContext (string[] commandBatches, TransferMonitor controller, IDbConnection connection)
    {
        Commands.AddRange(commandBatches);
        Connection = connection;
        Controller = controller;
    }

    /// <summary>
    /// A request qualifies only when there is exactly one batch and its trimmed text starts with
    /// "=". Anything else is left untouched. A braced provider response has its "query" string
    /// extracted, for example {"query": "SELECT \"a\" FROM t"} becomes SELECT "a" FROM t. A braced
    /// response without a matching key is added as it is, and a response without braces leaves
    /// Commands empty.
    /// </summary>
    public void ConvertNaturalLanguageToSql ()
    {
        if (Commands.Count > 1)
        {
            return;
        }

        var naturalLanguageCommand = Commands.FirstOrDefault();
        if (naturalLanguageCommand is null || !naturalLanguageCommand.Trim().StartsWith('='))
        {
            return;
        }

        Commands.Clear();

        var commandSql = DbInfo.GetProvider().ConvertNaturalLanguageToSql(DbInfo, naturalLanguageCommand);
        if (commandSql.Trim().StartsWith("{") && commandSql.Trim().EndsWith("}"))
        {
            var match = Regex.Match(commandSql, "\"query\":\\s*\"((?:[^\"\\\\]|\\\\.)*)\"", RegexOptions.IgnoreCase);
            if (match.Success && match.Groups.Count > 1)
            {
                commandSql = match.Groups[1].Value;
                // Only escaped double quotes are unescaped, and other backslash sequences stay as
                // they appear in the response.
                commandSql = commandSql.Replace("\\\"", "\"");
            }
            Commands.Add(commandSql);
        }
    }
}
