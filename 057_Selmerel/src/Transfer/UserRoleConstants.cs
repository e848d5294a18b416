/*
 * String constants for role, group and permission queries: table aliases, column names, SQL
 * fragments and URL pieces.
 */
namespace Selmerel.Transfer
{
    public static class UserRoleConstants
    {
        /// <summary>
        /// GR, RUG and RU are aliases, and the DISTINCT fragments below spell GR and RUG out
        /// literally, so renaming an alias means editing those fragments too.
        /// </summary>
        public const string GroupAlias = "GR";
        public const string RoleUserGroupAlias = "RUG";
        public const string PermissionAlias = "P";
        public const string RoleOwner = "OWNER";
        public const string Comma = ",";
        public const string GroupId = "GroupId";
        public const string Id = "Id";
        public const string Name = "Name";
        public const string Description = "Description";
        public const string CreatedBy = "CreatedBy";
        public const string NoOfPermissions = "NoOfPermissions";
        public const string NoOfUsers = "NoOfUsers";
        public const string Type = "Type";
        public const string Owners = "Owners";
        public const string Owner = "Owner";
        public const string ResourcePermissionsID = "ResourcePermissionsID";
        public const string RoleUserId = "RoleUserId";
        public const string Role = "Role";
        public const string SearchedText = "SearchedText";
        public const string Count = "Count";
        public const string RoleUserAlias = "RU";
        public const string DistinctGroupId = "DISTINCT GR.Id";
        /// <summary>
        /// The SQL LIKE wildcard; wrapping a search term in it on both sides gives %term%.
        /// </summary>
        public const string LikeOperator = "%";
        public const string DistinctResourcePermissionsID = "DISTINCT AP.ResourcePermissionsID";
        public const string DistinctRoleUserId = "DISTINCT RUG.RoleUserId";
        public const string StringAggregate = "STRING_AGG";
        /// <summary>
        /// STRING_AGG takes an expression and a separator, and this fragment supplies both: RU.Name
        /// and a comma followed by a space.
        /// </summary>
        public const string RoleUserIdConcateComma = "RU.Name, ', '";
        /// <summary>
        /// UrlApi equals UrlSegment, then two slashes, then ApiSegment.
        /// </summary>
        public const string UrlApi = "Url://api";
        public const string UrlSegment = "Url:";
        public const string ApiSegment = "api";
        public const string URI = "URI";
    }
}
