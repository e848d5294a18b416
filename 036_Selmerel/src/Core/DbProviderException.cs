/*
 * Wraps a database failure as a CPException and marks it transient when the cause is a
 * SqlException carrying one of a fixed set of error numbers. Constructors differ in what they
 * record: command text goes to AdditionalData, the ErrorInfo-based ones replace ErrorContext with
 * one holding that ErrorInfo, and the context-based one takes the message, inner exception and
 * repository flag from the context.
 */
using System.Data;
using System.Linq;
using System.Xml.Serialization;
using Microsoft.Data.SqlClient;

namespace Selmerel.Core
{
    [Serializable]
    public class DbProviderException : CPException
    {
        public bool IsTransient { get; }
        /// <summary>
        /// Starts as an empty context, so it is non-null even when no constructor sets it, and its
        /// timeouts then read 0.
        /// </summary>
        public DbProviderErrorContext ErrorContext = new();

        public DbProviderException(string msg) : base(msg)
        {
        }

        public DbProviderException(string msg, Exception e) : base(msg, e)
        {
            IsTransient = IsTransientSql(e);
        }

        public DbProviderException(string message, Exception e, string  commandText) : base(message, e)
        {
            AdditionalData = commandText;
            IsTransient = IsTransientSql(e);
        }

        /// <summary>
        /// IsTransient stays false in the ErrorInfo-based constructors because no exception is
        /// examined.
        /// </summary>
        public DbProviderException(ErrorInfo errorInfo) : base(errorInfo)
        {
            ErrorContext = new DbProviderErrorContext { ErrorInfo = errorInfo };
        }

        public DbProviderException(string message, ErrorInfo errorInfo) : base(message, errorInfo.BuildException())
        {
            ErrorContext = new DbProviderErrorContext
            {
                Message = message,
                ErrorInfo = errorInfo
            };
        }

        public DbProviderException(string message, Exception e, string commandText,
            bool isRepository) : base(message, e)
        {
            AdditionalData = commandText;
            IsRepositoryConnection = isRepository;
            IsTransient = IsTransientSql(e);
        }
        
        public DbProviderException(DbProviderErrorContext errorContext) : base(errorContext.Message, errorContext.Exception)
        {
            ErrorContext = errorContext;
            IsRepositoryConnection = errorContext.IsRepository;
            IsTransient = IsTransientSql(errorContext.Exception);
        }

        public bool IsRepositoryConnection { get; set; }

        /// <summary>
        /// Checks only ex itself, not its InnerException chain; a null ex or any non-SqlException
        /// yields false.
        /// </summary>
        private static bool IsTransientSql(Exception ex)
        {
            return ex is SqlException sqlEx &&
                   sqlEx.Errors.Cast<SqlError>().Any(e => e.Number is -2 or 53 or 601 or 10053 or 10054 or 10060 or 10061 or 10065);
        }
    }
}
