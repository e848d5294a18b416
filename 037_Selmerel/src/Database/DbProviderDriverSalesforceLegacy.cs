/*
 * Declares the legacy Salesforce driver under the display name "Salesforce"; it is loaded from the
 * module folder and is not remotable. Its types and factory come from the Legacy imports. It
 * shares SalesforceDbConnectionStringBuilder with the REST drivers and creates
 * SalesforceDbProviderLegacy providers.
 */
using System.Data;
using Salesforce.Ado.Net.Legacy;
using Selmerel.Core;
using Selmerel.Database.Salesforce.Legacy;
using Selmerel.Packaging;

namespace Selmerel.Database
{    
    [DbProvider(FactoryName: "SalesforceLegacy", DataProviderType: DataProviderType.SalesforceLegacy, DisplayName: "Salesforce", FactoryLocationType = DbProviderFactoryLocationType.ModuleFolder, IsRemotable = false)]
    public class DbProviderDriverSalesforceLegacy : DbProviderDriverBase
    {
        public DbProviderDriverSalesforceLegacy() : base(LoadSfTypes(), SfDbProviderFactory.Instance)
        {
        }

        /// <summary>
        /// Makes one DbProviderDataType per row of DataTypeSchema.GetSchema(), so an empty table
        /// gives an empty list.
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
        /// SQL_TYPE must be a boxed int, because unboxing a long or short into int throws
        /// InvalidCastException.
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
            return new SalesforceDbProviderLegacy(this);
        }
    }
}
