/*
 * Declares the Salesforce REST V1 driver. It uses the SalesforceRestV1 library's type schema and
 * factory, but the same connection string builder and SalesforceDbProvider class as the REST V2
 * driver.
 */
using Salesforce.Ado.Net.SalesforceRestV1;
using Selmerel.Core;
using Selmerel.Packaging;
using System.Data;

namespace Selmerel.Database.SalesforceRestV1
{
    [DbProvider(FactoryName: "SalesforceRestV1", DataProviderType: DataProviderType.SalesforceRestV1, DisplayName: "Salesforce REST V1")]
    public class DbProviderDriverSalesforceRestV1 : DbProviderDriverBase
    {
        public DbProviderDriverSalesforceRestV1() : base(LoadSfTypes(), SfDbProviderFactory.Instance)
        {
            LoadSfTypes();
        }

        /// <summary>
        /// Makes one DbProviderDataType per row of this library's DataTypeSchema. The list is built
        /// inside the base call, so an exception on any row ends the whole constructor.
        /// </summary>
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
        /// Every type is marked supported, and no length or precision flag is read, unlike the
        /// BigQuery mapping.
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
