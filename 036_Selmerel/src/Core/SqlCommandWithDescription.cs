/*
 * Wraps one SQL statement, given as a tree or as ready text, with a description, and either runs
 * it on a connection while writing trace entries or writes batches of such statements to a script
 * file. Running goes through RunCommand, which picks the SQL text, executes it as scalar or
 * non-query, and adds positive row counts to RecordsAffected on the same instance. Script output
 * writes each description as a "--" line followed by its SQL and the provider's terminator.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Localization;

namespace Selmerel.Core
{
    public class SqlCommandWithDescription 
    {
        public SqlCommandWithDescription() { }

        /// <summary>
        /// The description is a composite format string filled from args, so literal braces in it
        /// must be doubled or string.Format throws.
        /// </summary>
        public SqlCommandWithDescription(SqlBase command, string description, params object[] args)
        {
            Command = command;
            Description = string.Format(description, args);
        }

        /// <summary>
        /// Excluded from XML serialization, so a deserialized instance keeps only CommandText and
        /// the other plain fields.
        /// </summary>
        [System.Xml.Serialization.XmlIgnore]
        public SqlBase Command;

        public string CommandText;
        
        public string Description;

        public string ReconcileWithStatement;
       
        public string ActionName;

        public string StatementName;

        /// <summary>
        /// Sums positive counts over every non-query run of this instance; it is never reset, so a
        /// second run of the same object adds to the first.
        /// </summary>
        public int RecordsAffected;

        /// <summary>
        /// Builds a throwaway instance so the count starts at zero and the returned value reflects
        /// this run alone.
        /// </summary>
        public static int Run(DatabaseInfo dbInfo, string commandText, string description, TraceWriter traceWriter,
            IDbConnection connection, IDbTransaction transaction = null)
        {
            var statement = new SqlCommandWithDescription
            {
                CommandText = commandText,
                Description = description
            };

            return statement.Run(dbInfo, traceWriter, connection, transaction);
        }

        public int Run(DatabaseInfo dbInfo, TraceWriter traceWriter, IDbConnection connection,
            IDbTransaction transaction = null)
        {
            // The cast holds because the non-scalar path returns either 0 or RecordsAffected, both
            // int.
            return (int)RunCommand(dbInfo, traceWriter, connection, transaction);
        }

        public object RunScalar(DatabaseInfo dbInfo, TraceWriter traceWriter, IDbConnection connection,
            IDbTransaction transaction = null)
        {
            return RunCommand(dbInfo, traceWriter, connection, transaction, isScalar: true);
        }

        public static object RunScalar(DatabaseInfo dbInfo, string commandText, string description,
            TraceWriter traceWriter, IDbConnection connection, IDbTransaction transaction = null)
        {
            var statement = new SqlCommandWithDescription
            {
                CommandText = commandText,
                Description = description
            };

            return statement.RunScalar(dbInfo, traceWriter, connection, transaction);
        }

        private object RunCommand(DatabaseInfo dbInfo, TraceWriter traceWriter, IDbConnection connection,
            IDbTransaction transaction = null, bool isScalar = false)
        {
            // An entry with a description but no SQL is a trace-only message: it is logged and
            // nothing is sent to the database.
            if (!string.IsNullOrWhiteSpace(Description) && Command == null && string.IsNullOrWhiteSpace(CommandText))
            {
                traceWriter.WriteJobTrace(Description, TraceSeverity.Info, TraceEvent.JobGeneral);
                return 0;
            }

            // A Command tree takes precedence over CommandText here; the generator chosen by
            // dbInfo turns it into SQL text.
            var commandText = Command == null ? CommandText : dbInfo.CreateSqlCodeGenerator(Command).GenerateSql();

            if (string.IsNullOrWhiteSpace(commandText))
            {
                traceWriter.WriteJobTrace(Description, TraceSeverity.Info, TraceEvent.JobGeneral);
                return 0;
            }

            object result = null;
            using (var command = dbInfo.GetProvider().CreateCommand(commandText, connection, transaction))
            {
                command.CommandTimeout = dbInfo.CommandTimeOut;

                if (!string.IsNullOrWhiteSpace(Description))
                {
                    traceWriter.WriteJobTraceSql(TraceEvent.JobGeneral, Description, commandText);
                }

                var now = DateTime.Now;
                string executionResult;
                if (isScalar)
                {
                    result = dbInfo.GetProvider().ExecuteScalar(command);
                    executionResult = string.Format(Selmerel.Localization.Localizable.Messages.CommandReturnedValueP0.Text, result);
                }
                else
                {
                    // A negative result, which providers give when no row count applies, is not
                    // added and yields the generic completion message.
                    int x = dbInfo.GetProvider().ExecuteNonQuery(command);
                    if (x > 0)
                    {
                        RecordsAffected += x;
                    }

                    // The message shows the running total, not x: runs affecting 3 and then 4 rows
                    // report 3 and then 7.
                    executionResult = x < 0 ? "Command completed successfully." : string.Format(Selmerel.Localization.Localizable.Messages.P0N0RecordsWereAffected.Text, RecordsAffected);                    
                }

                if (!string.IsNullOrWhiteSpace(Description))
                {
                    traceWriter.WriteJobTrace(TraceEvent.JobGeneral, $"{executionResult} Elapsed time {(DateTime.Now - now).GetDisplayString()}.");
                }
                return isScalar ? result : RecordsAffected;
            }
        }

        public static void WriteStatementsToFile(string filePath, IEnumerable<SqlCommandWithDescription> statements,
            string comment, DatabaseInfo dbInfo)
        {
            using (var stream = CPFileStream.CreateWrite(filePath))
            using (var sw = new System.IO.StreamWriter(stream))
            {
                WriteStatementsToFile(sw, statements, comment, dbInfo);
            }
        }

        public static void WriteStatementsToFile(System.IO.StreamWriter writer, IEnumerable<SqlCommandWithDescription> statements, 
            string comment, DatabaseInfo dbInfo)
        {
            SqlCommandWithDescription[] sqlStatements = statements.ToArray();
            // An empty batch writes nothing at all, not even the header comment.
            if (!sqlStatements.Any())
            {
                return;
            }
            
            // Falls back to ";" when no dbInfo is given.
            string commandTerminator = dbInfo?.GetProvider().CommandTerminator ?? ";";

            void WriteComment(System.IO.StreamWriter f, string commentText)
            {
                f.WriteLine();
                f.Write("-- ");
                f.WriteLine(commentText);
            }
            
            WriteComment(writer, comment);

            void WriteStatementToFile(SqlCommandWithDescription statement)
            {
                WriteComment(writer, statement.Description);
                if (statement.Command == null && statement.CommandText == null)
                {
                    return;
                }

                // Unlike RunCommand, CommandText wins here when both are set, so a statement
                // holding both runs one SQL text and is scripted with another.
                string cleanCommand = statement.CommandText ?? dbInfo.CreateSqlCodeGenerator(statement.Command).GenerateSql();
                writer.Write(cleanCommand.TrimEnd());
                writer.WriteLine();
                // A blank SQL body still gets its comment and an empty line but no terminator
                // line.
                if (!string.IsNullOrWhiteSpace(cleanCommand))
                {
                    writer.WriteLine(commandTerminator);
                }
            }

            foreach (SqlCommandWithDescription statement in sqlStatements)
            {
                WriteStatementToFile(statement);
            }
        }
    }

    /// <summary>
    /// Adds the schema item a statement belongs to; it is set only through the constructor and is
    /// left out of XML serialization.
    /// </summary>
    public class SqlSchemaCommand : SqlCommandWithDescription
    {
        public SqlSchemaCommand(SchemaItem item, SqlBase sqlBase, string description, params object[] args) 
            : base(sqlBase,  description, args)
        {
            this.SchemaItem = item;
        }

        [System.Xml.Serialization.XmlIgnore]
        public SchemaItem SchemaItem { get; }
    }
}
