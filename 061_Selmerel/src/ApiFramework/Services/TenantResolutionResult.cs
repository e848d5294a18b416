/*
 * Carries the outcome of resolving a tenant, with fields for the resolved tenant, organisation and
 * user, and for an error message and error category.
 */
using Selmerel.Core;
using Selmerel.DataContracts;

namespace Selmerel.ApiFramework.Services
{
    public enum TenantResolutionErrorType
    {
        TenantNotFound,
        OrganizationNotFound,
        WorkspaceNotInitialized,
        OrganizationNotConfiguredForWorkspace,
        OrganizationInactive,
        UserNotFound,
        InvalidRequest,
        SystemError,
        UserNotAuthorized
    }
    public class TenantResolutionResult
    {
        public bool IsSuccessful { get; set; }
        public TenantInfo TenantInfo { get; set; }
        public Organization Organization { get; set; }
        public User User { get; set; }
        public string UserId { get; set; }
        public string ErrorMessage { get; set; }
        /// <summary>
        /// Defaults to TenantNotFound, the enum's first member, when it is never set, so check
        /// IsSuccessful before reading it.
        /// </summary>
        public TenantResolutionErrorType ErrorType { get; set; }
    }
}
