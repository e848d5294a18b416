using System.Data;
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Database
{
	/// <summary>
	/// Provider for Microsoft Access database files, reached through the Access ODBC driver.
	/// Names are quoted with square brackets and new autonumber keys are read with @@identity, as
	/// the ODBC base does.
	/// </summary>
	public class AccessDbProvider : OdbcDbProviderBase
	{
		public AccessDbProvider(IDbProviderDriver driver) : base(driver)
		{
			_ProviderType = DataProviderType.MSAccess;
			Name = "MS Access";
			CanRead = CanWrite = true;
			CurrentDateSql = "SELECT Now()";
			CurrentDateFunction = "Now()";
			SupportsDatabaseList = false;
			SupportsBulkInsert = false;
			SupportsArrayInsert = false;
		}

		public string LicenseCode => "MSAccess";

		public override bool SupportsSequenceObjects => false;

		public override bool SupportsSystemGeneratedKeys => true;

		public override string GetDetail(DatabaseInfo info, bool includeDatabase = true)
		{
			return string.Format(Localizable.Strings.MSAccessP0, info.FilePath);
		}

		/// <summary>
		/// An Access database is a file, so the file path is required instead of a server name.
		/// </summary>
		public override void VerifyDatabaseInfo(DatabaseInfo info)
		{
			if (string.IsNullOrEmpty(info.FilePath))
				throw new DbProviderException(Localizable.Messages.ConnectionInformationDoesNotHaveAccessFilePathInformation.Text);
		}

		public override string[] GetColumnListRestrictions(IDbConnection connection, DatabaseInfo dbInfo, TableInfo tableInfo)
		{
			// ODBC column restrictions are catalog, schema, table and column; an Access file has
			// neither catalog nor schema, so only the table name restricts the result.
			return [default, default, tableInfo.Name];
		}
	}
}
