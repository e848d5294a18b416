/*
 * Declares the Access driver that works through OLE DB: it gives the base class an OLE DB type
 * list and the OLE DB factory, and its two overrides return the OLE DB connection string builder
 * and an AccessDbProviderOleDb provider tied to this driver.
 */
using System.Data.Common;
using System.Data.OleDb;
using System.Data.Odbc;
using System.Data.SqlTypes;
using System.Runtime;

using Selmerel.Core;
using Selmerel.Database.Drivers;
using Selmerel.Packaging;

namespace Selmerel.Database
{
	/// <summary>
	/// Represents a Access database driver.
	/// </summary>
    [DbProvider("MSAccess", DataProviderType.MSAccess, "Microsoft Access", FactoryLocationType = DbProviderFactoryLocationType.GAC, FactoryClassName = "System.Data.Odbc.OdbcFactory")]
	public class AccessDbProviderOleDbDriver : OdbcDbProviderDriverBase
	{
		/// <summary>
		/// The type list and factory are fixed at construction and passed straight to the base
		/// class.
		/// </summary>
		public AccessDbProviderOleDbDriver()
			: base(new OleDbDataTypes(), OleDbFactory.Instance)
        {
        }
        protected override IConnectionStringBuilder CreateConnectionStringBuilderEx()
		{
			return new AccessConnectionStringBuilderOleDb();
		}

		protected override IDbProvider CreateProviderImp()
		{
			return new AccessDbProviderOleDb(this);
		}
	}
}
