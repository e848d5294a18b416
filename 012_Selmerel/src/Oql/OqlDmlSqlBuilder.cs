/*
 * Holds a prepared, parameterised database command for persisting or reading a CLR type. During
 * construction the subclass builds a SQL code DOM, the database's code generator turns it into
 * text, and the provider creates the command with one typed parameter per code-DOM parameter, in
 * order. Each ExecuteNonQuery then fills those parameters by position from the given object,
 * attaches the connection and transaction, and runs the same command. Disposal releases the
 * command.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;

namespace Selmerel.Oql
{
    public abstract class SqlCommandWithParamBase : DisposableBase
    {
        private SqlCommandParameter[] Parameters;
        private IDbCommand Command;
        protected readonly Type Type;
        protected readonly DatabaseInfo DbInfo;
        private readonly IDbProvider Provider;

        /// <summary>
        /// Type and DbInfo are assigned before CreateCommand, so BuildCodeDom overrides can rely on
        /// them even though they run before the derived constructor body.
        /// </summary>
        protected SqlCommandWithParamBase(Type type, DatabaseInfo dbInfo)
        {
            Type = type;
            DbInfo = dbInfo;
            Provider = dbInfo.GetProvider();
            CreateCommand();
        }

        protected abstract SqlCommandBase BuildCodeDom();

        /// <summary>
        /// Parameters keeps the code-DOM parameters in the same order as those added to the
        /// command. SetParameters relies on that when it sets values by index.
        /// </summary>
        private void CreateCommand()
        {
            var sql = BuildCodeDom();
            var sqlText = DbInfo.CreateSqlCodeGenerator(sql).GenerateSql();
            Command = Provider.CreateCommand(sqlText);
            Parameters = sql.CommandParameters.ToArray();
            foreach (var param in Parameters.Select(nv => Provider.CreateParameter(nv.Name,nv.Type.GetCoreDbType())))
                Command.Parameters.Add(param);
        }

        /// <summary>
        /// For each index i it reads the property named by code-DOM parameter i from obj and stores
        /// the value in command parameter i. obj must not be null, because its runtime type is
        /// read.
        /// </summary>
        protected virtual void SetParameters(object obj)
        {
            for (int i = 0; i < Parameters.Length; i++)
            {
                var param = Parameters[i];
                Provider.SetParameterValue(Command, i, new PersisterSqlCodeDomBuilder(obj.GetType(), DbInfo).GetParameterValue(param.Property, obj));
            }
        }

        /// <summary>
        /// Each call overwrites the shared command's parameter values, connection and transaction,
        /// so calls on one instance must not overlap.
        /// </summary>
        public int ExecuteNonQuery(object obj, IDbConnection connection, IDbTransaction transaction)
        {
            SetParameters(obj);
            Command.Connection = connection;
            Command.Transaction = transaction;
            return Provider.ExecuteNonQuery(Command);
        }

        public System.Collections.IEnumerable ExecuteReader(object keyValue, IDbConnection connection, IDbTransaction transaction)
        {
            Command.Connection = connection;
            Command.Transaction = transaction;
            Provider.SetParameterValue(Command, 0, keyValue);
            return null;
        }

        /// <summary>
        /// The command is disposed only on explicit disposal, not from a finalizer path.
        /// </summary>
        protected override void Dispose(bool disposing)
        {
            if (disposing)
                Command?.Dispose();
            base.Dispose(disposing);
        }
    }

    public class SqlCommandWithParamInsert : SqlCommandWithParamBase
    {
        public SqlCommandWithParamInsert(Type type, DatabaseInfo dbInfo) : base(type, dbInfo)
        {
        }

        /// <summary>
        /// The null argument is passed straight to BuildInsertWithParams. The resulting parameters
        /// determine what SetParameters reads from each object.
        /// </summary>
        protected override SqlCommandBase BuildCodeDom()
        {
            var builder = new PersisterSqlCodeDomBuilder(Type, DbInfo);

            return builder.BuildInsertWithParams(Type, null);
        }

    }

    public class SqlCommandWithParamSelect : SqlCommandWithParamBase
    {
        public SqlCommandWithParamSelect(Type type, DatabaseInfo dbInfo) : base(type, dbInfo)
        {
        }

        protected override SqlCommandBase BuildCodeDom()
        {
            var builder = new PersisterSqlCodeDomBuilder(Type, DbInfo);

            return builder.BuildQueryCodeDomWithParams(Type, null, false);
        }
    }
}
