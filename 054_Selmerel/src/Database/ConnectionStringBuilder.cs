/*
 * Turns a DatabaseInfo into an Access connection string, with one builder for ODBC and one for OLE
 * DB. Each builder first picks the database file, using the local copy path when the configured
 * path is a cloud path. It then adds the exclusive, workgroup security file, user and password
 * settings. Verify in both builders rejects connection info that has no file path.
 */
using System.Data.Common;
using System.Data.Odbc;
using System.Data.OleDb;
using Selmerel.Core;
using Selmerel.Packaging;

namespace Selmerel.Database
{
	public class AccessConnectionStringBuilder : ConnectionStringBuilder
	{
		protected override string BuildString(DatabaseInfo info)
		{
			OdbcConnectionStringBuilder builder = new OdbcConnectionStringBuilder();
			// Exclusive=1 is produced only when exclusive access was requested; the non-workgroup
			// strings below splice it in, while the workgroup strings leave it out.
			string text = (info.IsAccessExclusive ? "Exclusive=1;" : string.Empty);
			// A file whose type reports as Access gets the driver that accepts both .mdb and
			// .accdb; any other file type falls to the .mdb-only driver.
			if (info.FilePath.GetFileType() == FileType.Access)
			{
				if (!info.IsAccessWorkgroup)
				{
					builder.ConnectionString = $"Driver={{Microsoft Access Driver (*.mdb, *.accdb)}};Dbq={((!info.FilePath.IsCloudPath()) ? info.FilePath : info.LocalCopyPath)};{text};Uid={info.User};Pwd={info.Password};";
				}
				else
				{
					builder.ConnectionString = $"Driver={{Microsoft Access Driver (*.mdb, *.accdb)}};Dbq={((!info.FilePath.IsCloudPath()) ? info.FilePath : info.LocalCopyPath)};SystemDB={info.AccessWorkgroupSecurityFile};Uid={info.User};Pwd={info.Password};";
				}
			}
			else if (!info.IsAccessWorkgroup)
			{
				builder.ConnectionString = $"Driver={{Microsoft Access Driver (*.mdb)}};Dbq={((!info.FilePath.IsCloudPath()) ? info.FilePath : info.LocalCopyPath)};{text};Uid={info.User};Pwd={info.Password};";
			}
			else
			{
				builder.ConnectionString = $"Driver={{Microsoft Access Driver (*.mdb)}};Dbq={((!info.FilePath.IsCloudPath()) ? info.FilePath : info.LocalCopyPath)};SystemDB={info.AccessWorkgroupSecurityFile};Uid={info.User};Pwd={info.Password};";
			}

			return builder.ConnectionString;
		}

		protected override void Verify(DatabaseInfo info)
		{
			if (string.IsNullOrEmpty(info.FilePath))
			{
				throw new DbProviderException(Localization.Localizable.Messages.ConnectionInformationDoesNotHaveAccessFilePathInformation.Text);
			}
		}
	}

	/// <summary>
	/// ConnectionStringBuilder for MS Access using OLE DB provider.
	/// </summary>
	public class AccessConnectionStringBuilderOleDb : ConnectionStringBuilder
	{
		protected override string BuildString(DatabaseInfo info)
		{
			var builder = new OleDbConnectionStringBuilder();
			string exclusiveFlag = info.IsAccessExclusive ? "Exclusive=1;" : string.Empty;
			// Cloud paths are swapped for the local copy path; other paths are used as given.
			string filePath = info.FilePath.IsCloudPath() ? info.LocalCopyPath : info.FilePath;

			// The workgroup branch runs only when workgroup security is on and a security file is
			// named; with the flag set but no file named, this default branch is used instead.
			if (!info.IsAccessWorkgroup || string.IsNullOrEmpty(info.AccessWorkgroupSecurityFile))
			{
				// Default OLE DB connection string for non-workgroup databases
				builder.Provider = "Microsoft.ACE.OLEDB.12.0";
				builder.DataSource = filePath;

				if (!string.IsNullOrEmpty(exclusiveFlag))
				{
					builder["Exclusive"] = "1";
				}

				if (!string.IsNullOrEmpty(info.Password))
				{
					// Outside workgroup mode the password is sent as the database password, and
					// only when it is non-empty.
					builder["Jet OLEDB:Database Password"] = info.Password;
				}
			}
			else
			{
				// Workgroup connection string for OLE DB
				builder.Provider = "Microsoft.ACE.OLEDB.12.0";
				builder.DataSource = filePath;

				// A security file on a cloud path is replaced by its local copy before use.
				string systemDbPath = info.AccessWorkgroupSecurityFile.IsCloudPath()
					? CloudPath.GetLocalCopy(info.AccessWorkgroupSecurityFile)
					: info.AccessWorkgroupSecurityFile;

				// Ensure the system database is always an absolute path
				if (!string.IsNullOrEmpty(systemDbPath) && !System.IO.Path.IsPathRooted(systemDbPath))
				{
					// GetFullPath resolves a relative security-file path against the process's
					// current directory.
					systemDbPath = System.IO.Path.GetFullPath(systemDbPath);
				}

				builder["Jet OLEDB:System Database"] = systemDbPath;
				// Null user or password become empty strings, so both keys always appear in the
				// workgroup string.
				builder["User Id"] = info.User ?? string.Empty;
				builder["Password"] = info.Password ?? string.Empty;
			}

			return builder.ConnectionString;
		}

		protected override void Verify(DatabaseInfo info)
		{
			if (string.IsNullOrEmpty(info.FilePath))
			{
				throw new DbProviderException(Localization.Localizable.Messages.ConnectionInformationDoesNotHaveAccessFilePathInformation.Text);
			}
		}
	}
}
