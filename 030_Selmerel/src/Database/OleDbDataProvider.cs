/*
 * Configures a generic OLE DB source with DDL, DML, bulk insert, array insert and parallel writes
 * all turned off. While column schema is read, the provider's DataTypes schema table is loaded
 * into a field. That table is then used to turn each column's numeric type code into an OleDbType
 * name, and the base naming is used whenever no table has been loaded. The details shown for a
 * connection are just its connection string, and verification only requires that string to be
 * non-blank.
 */
using System;
using System.Data;
using System.Data.Common;
using System.Data.OleDb;
using Selmerel.Core;
using Selmerel.Localization;


namespace Selmerel.Database
{
	public class OleDbDataProvider : OdbcDbProviderBase
	{
		public OleDbDataProvider(IDbProviderDriver driver) : base(driver)
		{
			_ProviderType = DataProviderType.Oledb;
			Name = "OleDb";

			SupportsDdl = false;
			SupportsDml = false;
			SupportsBulkInsert = false;
			SupportsArrayInsert = false;
			SupportsParallelWrites = false;
		}

        public string LicenseCode { get { return "OLEDB"; } }
        public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
        {
            return string.Format(Selmerel.Localization.Localizable.Strings.OLEDBP0, info.ConnectionString);
        }
		/// <summary>
		/// This holds the DataTypes table loaded by PopulateColumnSchema. It stays set after that
		/// call, and until it is set AssignDbDataTypeName defers to the base.
		/// </summary>
		private DataTable _OleDbDataTypes;

        protected override void PopulateColumnSchema(DatabaseInfo dbInfo, System.Data.Common.DbConnection connection, Table table)
        {
			try
			{
				_OleDbDataTypes = GetSchema(connection, "DataTypes");
				base.PopulateColumnSchema(dbInfo, connection, table);
			}
			catch (DbException ex)
			{
				throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.ErrorObtainingColumnsForTableP0_P1.Text, table.Name, ex.Message), ex);
			}
			catch (InvalidOperationException ex)
			{
                throw new DbProviderException(string.Format(Selmerel.Localization.Localizable.Messages.ErrorObtainingColumnsForTableP0_P1.Text, table.Name, ex.Message), ex);
			}

        }

        protected override void AssignDbDataTypeName(DataRow row, TableColumn column)
        {
            if (_OleDbDataTypes == null)
            {
                base.AssignDbDataTypeName(row, column);
                return;
            }

            // VarChar is the default name when no type row matches, or when the DataTypes table
            // has no ProviderDbType column.
            column.DbDataTypeName = EnumProcessor.GetName(typeof(OleDbType), OleDbType.VarChar);
			if (_OleDbDataTypes.Columns.Contains("ProviderDbType"))
			{
                foreach (DataRow dtRow in _OleDbDataTypes.Rows)
                {
                    // Codes are compared as text, for example '3' against '3', and the first
                    // matching non-null entry wins.
                    if (dtRow[("ProviderDbType")].ToString() == Convert.ToString(row["Data_Type"]))
                    {
                        if(dtRow["ProviderDbType"] != DBNull.Value)
                        {
                            column.DbDataTypeName = EnumProcessor.GetName(typeof(OleDbType), Convert.ToInt32(dtRow["ProviderDbType"]));
                            break;
                        }
                    }
                }
            }
        }

        public override void VerifyDatabaseInfo(DatabaseInfo info)
        {
            if (string.IsNullOrWhiteSpace(info.ConnectionString))
            {
                throw new CPException(Selmerel.Localization.Localizable.Messages.ConnectionStringIsNotProvided.Text);
            }
        }
    }
}
