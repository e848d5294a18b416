/*
 * Extension helpers: one reports whether any of a user's roles resolves, through the host's auth
 * service, to a superuser role; the other lists an assembly's loadable types.
 */
using System;
using System.Linq;
using System.Reflection;

namespace Selmerel.Transfer
{
	public static class UserExtensions
	{
		public static bool IsSuperUser(this Selmerel.Core.User user, Selmerel.Core.IServerComponentHost host)
		{
			var roles = user?.GetRoles();
			if (roles != null && roles.Count() > 0)
			{
				foreach (var roleName in roles)
				{
					var role = ((Selmerel.Transfer.Server.TransferServer)host)?.Auth?.GetRole(roleName);
					if (role?.IsSuperUser == true)
					{
						return true;
					}
				}
			}
			return false;
		}
	}
	public static class AssemblyExtensions
	{
		public static Type[] GetLoadableTypes(this Assembly assembly)
		{
			try
			{
				return assembly.GetTypes();
			}
			catch (ReflectionTypeLoadException e)
			{
				// Types that failed to load are null in this array, so they are dropped.
				return e.Types.Where(t => t != null).ToArray();
			}
		}
	}
}
