/*
 * Builds a connection string by letting a subclass produce the base text, then appending any extra
 * connection text from the database info.
 */
using Selmerel.Core;
using Selmerel.Localization;

namespace Selmerel.Database
{
	public abstract class ConnectionStringBuilder : IConnectionStringBuilder
	{
		protected abstract string BuildString(DatabaseInfo info);

		public string Build(DatabaseInfo info)
		{
			string retVal = BuildString(info);

			// A null or empty extra string leaves the base text unchanged; otherwise "a=b" and
			// "c=d" become "a=b;c=d".
			if (!string.IsNullOrEmpty(info.AdditionalConnectionString))
				retVal = retVal + ";" + info.AdditionalConnectionString;

			return retVal;
		}

		protected virtual void Verify(DatabaseInfo info)
		{
			if (string.IsNullOrEmpty(info.Server))
				throw new DbProviderException(Localizable.Messages.ConnectionInformationDoesNotHaveHostOrServerInformation.Text);
		}

		public virtual void BuildDatabaseInfo(DatabaseInfo dbInfo)
        {
        }
    }
}
