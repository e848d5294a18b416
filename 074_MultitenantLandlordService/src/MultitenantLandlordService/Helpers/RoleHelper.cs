/*
 * Rewrites a user's role list in place, translating organizational role names to tenant role names
 * or back, and stores the result as XML on the user. The two methods invert each other for the
 * USER/DEVELOPER and ADMIN/ROOT pairs; other roles pass through unchanged.
 */
using System.Collections.Generic;
using Selmerel.Core;
using Selmerel.DataContracts;

namespace MultitenantLandlordService.Helpers;

public static class RoleHelper
{
    public static void MapOrganizationalRoleToTenantRole(User userInfo)
    {
        var roles = userInfo.GetRoles();
        var newRoles = new List<string>();
        foreach (var role in roles)
        {
            // The match is exact and case-sensitive, and duplicates are kept: roles USER and
            // DEVELOPER both become DEVELOPER, giving two DEVELOPER entries.
            if (role == "USER")
            {
                newRoles.Add("DEVELOPER");
            }
            else if (role == "ADMIN")
            {
                newRoles.Add("ROOT");
            }
            else
                newRoles.Add(role);
        }

        // XmlData is replaced with XML built only from the mapped role list.
        userInfo.XmlData = UserProcessingUtility.CreateRoleInXml(newRoles.ToArray());
    }

    public static void MapTenantRoleToOrganizationalRole(User userInfo)
    {
        var roles = userInfo.GetRoles();
        var newRoles = new List<string>();
        foreach (var role in roles)
        {
            if (role == "DEVELOPER")
            {
                newRoles.Add("USER");
            }
            else if (role == "ROOT")
            {
                newRoles.Add("ADMIN");
            }
            else
                newRoles.Add(role);
        }

        userInfo.XmlData = UserProcessingUtility.CreateRoleInXml(newRoles.ToArray());
    }
}
