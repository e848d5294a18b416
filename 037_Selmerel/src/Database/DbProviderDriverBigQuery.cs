/*
 * Declares the Google BigQuery driver. The base receives a type list read from the library's
 * DataTypesSchema table, along with the BigQuery factory. The constructor then gives the type
 * processor its own list, built the same way. Array-bound commands run through BqNonQuery, and
 * typed parameters get their BigQuery type set after the base creates them.
 */
using BigQuery.Ado.Net;
using Selmerel.Core;
using Selmerel.Packaging;
using System;

namespace Selmerel.Database
{    
    [DbProvider(FactoryName: "GoogleBigQuery", DataProviderType: DataProviderType.GoogleBigQuery, DisplayName: "Google BigQuery")]
    public class DbProviderDriverBigQuery : DbProviderDriverBase
    {
        public DbProviderDriverBigQuery() : base(CreateTypeList(), BqDbProviderFactory.Instance)
        {
            LoadBqTypes();
        }

        private void LoadBqTypes()
        {
            // CreateTypeList runs again here, so the processor holds a list instance separate from
            // the one passed to the base constructor.
            DataTypePrcessor = new DbDataTypeProcessor(CreateTypeList());
            BuildDefaultTypeSpecs();
        }

        private static DbDataTypeList CreateTypeList()
        {
            DbDataTypeList list = new DbDataTypeList();
            foreach (System.Data.DataRow row in DataTypesSchema.GetSchema().Rows)
            {
                list.Add(CreateDbDataType(row));
            }
            return list;
        }

        public override RowStatus[] ExecuteArrayBindCommand(System.Data.IDbCommand command, int rowCount)
        {
            // Throws InvalidCastException unless the command is a BqCommand. Its connection is
            // passed on as a BqConnection, and the command runs once through BqNonQuery rather
            // than once per row.
            var bqCommand = (BqCommand)command;
            RowStatus[] status = new RowStatus[rowCount];
            var bqCommandHelper = new BqNonQuery(bqCommand.Connection as BqConnection, bqCommand);
            bqCommandHelper.Execute();
            return status;
        }

        public override System.Data.Common.DbParameter CreateParameter(string parameterName, CoreDbType type)
        {            
            // The base creates the parameter; its BigQuery type is then set from the same
            // CoreDbType.
            BqParameter bqParameter = (BqParameter)base.CreateParameter(parameterName, type);
            bqParameter.SetBqDbType(type);
            return bqParameter;            
        }

        public override System.Data.IDataParameter CreateParameter(string parameterName, object objValue)
        {
            return new Microsoft.Data.SqlClient.SqlParameter(parameterName, objValue);
        }

        /// <summary>
        /// TypeName fills both the name and the enum name. CORE_DB_TYPE must name a CoreDbType
        /// member, because Enum.Parse is case-sensitive and throws otherwise. SQL_TYPE must hold a
        /// boxed int and LENGTH_ALLOWED a boxed bool, or the casts throw.
        /// </summary>
        private static DbProviderDataType CreateDbDataType(System.Data.DataRow row)
        {
            return new DbProviderDataType()
            {
                Name = (string)row["TypeName"],
                ProviderEnumName = (string)row["TypeName"],
                CoreDbType = (CoreDbType)Enum.Parse(typeof(CoreDbType), (string)row["CORE_DB_TYPE"]),
                IsSupported = true,
                ProviderEnumValue = (int)row["SQL_TYPE"],
                IsLengthOrPrecisionSupported = (bool)row["LENGTH_ALLOWED"],
            };
        }

        private void BuildDefaultTypeSpecs()
        {
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new BigQueryDbConnectionStringBuilder();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new BigQueryDbProvider(this);
        }
    }
}
