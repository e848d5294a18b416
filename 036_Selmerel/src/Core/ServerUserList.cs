namespace Selmerel.Core
{
    /// <summary>
    /// The users a server lets in when it does not allow all users.
    /// </summary>
    [Serializable]
    public class ServerUserList : List<ServerUser>
    {
        /// <summary>
        /// The permissions of every user entry whose name (and domain, when the entry names one)
        /// equals the user's, merged; a user that no entry names gets no permissions. Group entries
        /// are not resolved here, so they grant nothing.
        /// </summary>
        public ServerPermission GetUserPermission(UserInfo userInfo)
        {
            var result = new ServerPermission(ServerPermission.DefaultPermissionType.NoPermissions);
            if (userInfo == null)
                return result;

            foreach (var user in this.Where(item => item != null && !item.IsGroup))
            {
                var domain = user.DomainName?.Value;
                if (string.Equals(user.Name?.Value, userInfo.UserName, StringComparison.OrdinalIgnoreCase)
                    && (string.IsNullOrEmpty(domain) || string.Equals(domain, userInfo.UserDomain, StringComparison.OrdinalIgnoreCase)))
                {
                    result.Add(user);
                }
            }

            return result;
        }
    }
}
