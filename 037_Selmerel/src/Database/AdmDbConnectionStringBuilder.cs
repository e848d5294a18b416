/*
 * Turns a DatabaseInfo into an ADM connection string. BuildString copies the user, password,
 * server, database, port, authentication type, Windows-authentication flag and access token onto
 * the library's builder, then returns its text.
 */
using Selmerel.Core;

namespace Selmerel.Database;

public class AdmDbConnectionStringBuilder : ConnectionStringBuilder
{
	public bool IsWindowsUser { get; set; }

	protected override string BuildString(DatabaseInfo info)
	{
		return new Adm.Ado.Net.AdmConnectionStringBuilder
		{
			User = info.User,
			Password = info.Password,
			Server = info.Server,
			Database = info.Database,
			Port = info.Port,
			AuthenticationType = info.AuthenticationProviderType,
			IsWindowsUser = info.UseWindowsAuthentication,
			AccessToken = info.AccessToken
		}.ConnectionString;
	}
}
