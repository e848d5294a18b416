/*
 * Describes what a server user may do: submit jobs, view or cancel jobs at some AuthorizationType
 * scope, act as server admin, and delete the server log. An instance starts from the no-permission
 * or the all-permission preset, and the + operator combines two sets into a new one that grants
 * whatever either side grants.
 */
namespace Selmerel.Core
{
	[Serializable]
    public class ServerPermission
    {
        /// <summary>
        /// A parameterless instance keeps these SelfOnly defaults with every boolean false, which
        /// matches neither preset below.
        /// </summary>
        public AuthorizationType ViewJobAuthorization { get; set; } = AuthorizationType.SelfOnly;
        public AuthorizationType CancelJobAuthorization { get; set; } = AuthorizationType.SelfOnly;

        public ServerPermission()
        {
        }

        /// <summary>
        /// Any value other than NoPermissions, AllPermissions included, selects the full preset.
        /// </summary>
        public ServerPermission( DefaultPermissionType permissionType )
        {
            if( permissionType == DefaultPermissionType.NoPermissions )
            {
                InitNoPermission( );
                return;
            }

            InitAllPermission( );
        }

        public bool CanSubmitJobs { get; set; }
        public bool CanDeleteServerLog { get; set; }
        public bool IsServerAdmin { get; set; }

        private void InitAllPermission( )
        {
            CanSubmitJobs = true;
            CancelJobAuthorization = AuthorizationType.AllJobs;
            ViewJobAuthorization = AuthorizationType.AllJobs;
            IsServerAdmin = true;
            CanDeleteServerLog = true;
        }

        /// <summary>
        /// Merges toAdd into this instance without ever removing a right. Each boolean becomes true
        /// if either side has it, and each authorization keeps whichever enum value is larger.
        /// toAdd must not be null because its properties are read directly.
        /// </summary>
        internal void Add( ServerPermission toAdd )
        {
            if( toAdd.CanSubmitJobs )
            {
                CanSubmitJobs = true;
            }

            if( toAdd.CancelJobAuthorization > CancelJobAuthorization )
            {
                CancelJobAuthorization = toAdd.CancelJobAuthorization;
            }

            if( toAdd.ViewJobAuthorization > ViewJobAuthorization )
            {
                ViewJobAuthorization = toAdd.ViewJobAuthorization;
            }

            if( toAdd.IsServerAdmin )
            {
                IsServerAdmin = toAdd.IsServerAdmin;
            }

            if( toAdd.CanDeleteServerLog )
            {
                CanDeleteServerLog = toAdd.CanDeleteServerLog;
            }
        }

        public static ServerPermission operator +( ServerPermission a, ServerPermission b )
        {
            // Starting from the no-permission preset, not from a copy of a, leaves both operands
            // unchanged and makes the result the plain union of the two.
            var c = new ServerPermission( DefaultPermissionType.NoPermissions );
            c.Add( a );
            c.Add( b );

            return c;
        }

        private void InitNoPermission()
        {
            CanSubmitJobs = false;
            CancelJobAuthorization = AuthorizationType.None;
            ViewJobAuthorization = AuthorizationType.None;
            IsServerAdmin = false;
            CanDeleteServerLog = false;
        }

        public enum DefaultPermissionType
        {
            NoPermissions,
            AllPermissions,
        }
    }
}
