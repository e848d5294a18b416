/*
 * Lists Windows account names through WMI, either the users of a domain from Win32_UserAccount or
 * the members of a group from Win32_GroupUser associations. Domain and group names are escaped
 * before they go into the query text. Any failure during enumeration is rethrown as CPException
 * with the original message and inner exception.
 */
using System;
using System.Collections.Generic;
using System.Management;

namespace Selmerel.Core
{
	public class DomainUsers
	{
		// Note: The result of this operation may be slow, as it also gives Active Directory users.
		public static List<UserInfo> GetUsers(string domainName)
		{
			SelectQuery query = new SelectQuery($"SELECT Domain, Name FROM Win32_UserAccount WHERE Domain = '{EscapeWqlValue(domainName)}'");

			ManagementObjectSearcher searcher = new ManagementObjectSearcher(query);

			List<UserInfo> users = [];
			try
			{
				// searcher.Get() runs the query here, inside the try, so WMI errors get wrapped.
				foreach (ManagementObject obj in searcher.Get())
				{
					users.Add(new(obj["Name"] as string, obj["Domain"] as string));
				}

				return users;
			}
			catch (Exception ex)
			{
				throw new CPException(ex.Message, ex);
			}
		}

		public static List<UserInfo> GetUsers()
		{
			return GetUsers(Environment.UserDomainName);
		}

		public static List<UserInfo> GetGroups(UserInfo userInfo)
		{
            return [];
        }

		public static List<string> GetUsers(string domain, string group)
		{
			List<string> users = [];

			var controlString = $"GroupComponent=\"Win32_Group.Domain='{EscapeWqlValue(domain)}',Name='{EscapeWqlValue(group)}'\"";
			SelectQuery query = new("Win32_GroupUser", controlString);

			ManagementObjectSearcher searcher = new(query);
			try
			{
				foreach (ManagementObject obj in searcher.Get())
				{
					ManagementPath managementPath= new(obj["PartComponent"].ToString());

					if (managementPath.ClassName == "Win32_UserAccount")
					{
						var keyValuePair = managementPath.RelativePath.Split(',');

						// RelativePath has the form Win32_UserAccount.Domain="D",Name="abc". The
						// piece after the comma is cut after '=', and its quotes become spaces
						// that are then trimmed, leaving abc.
						users.Add(keyValuePair[1][(keyValuePair[1].IndexOf("=") + 1)..].Replace('"', ' ').Trim());
					}
				}

				return users;
			}
			catch (Exception ex)
			{
				throw new CPException(ex.Message, ex);
			}
		}

		private static string EscapeWqlValue(string value)
		{
			// Backslashes are escaped first so the backslashes added before quotes are not
			// doubled. A null input returns null.
			return value?.Replace("\\", "\\\\").Replace("'", "\\'").Replace("\"", "\\\"");
		}
	}
}
