/*
 * Declares the Salesforce REST V2 driver. Its type list is built from the rows of the library's
 * DataTypeSchema table and paired with the Salesforce factory, connection string builder and
 * provider.
 */
using Salesforce.Ado.Net;
using Selmerel.Core;
using Selmerel.Packaging;
using System.Data;

namespace Selmerel.Database
{    
    [DbProvider(FactoryName: "Salesforce", DataProviderType: DataProviderType.Salesforce, DisplayName: "Salesforce REST V2")]
    public class DbProviderDriverSalesforce : DbProviderDriverBase
    {
        public DbProviderDriverSalesforce() : base(LoadSfTypes(), SfDbProviderFactory.Instance)
        {
            LoadSfTypes();
        }

        private static DbDataTypeList LoadSfTypes()
        {
            DataTable dataTypesSchema = DataTypeSchema.GetSchema();
            DbDataTypeList list = new DbDataTypeList();

            foreach (DataRow row in dataTypesSchema.Rows)
            {
                list.Add(CreateDbDataType(row));
            }

            return list;
        }

        /// <summary>
        /// Each row maps to one supported type. For example, a CORE_DB_TYPE of "Text" yields
        /// CoreDbType.Text. A name outside the enum makes Enum.Parse throw, and because the list is
        /// built inside the base constructor call, the driver's construction fails.
        /// </summary>
        private static DbProviderDataType CreateDbDataType(DataRow row)
        {
            return new DbProviderDataType()
            {
                Name = (string)row["TypeName"],
                ProviderEnumName = (string)row["TypeName"],
                CoreDbType = (CoreDbType)System.Enum.Parse(typeof(CoreDbType), (string)row["CORE_DB_TYPE"]),
                IsSupported = true,
                ProviderEnumValue = (int)row["SQL_TYPE"],
            };
        }

        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
        {
            return new SalesforceDbConnectionStringBuilder();
        }

        protected override IDbProvider CreateProviderImp()
        {
            return new SalesforceDbProvider(this);
        }
    }
}
