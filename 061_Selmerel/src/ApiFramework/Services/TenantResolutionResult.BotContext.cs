using Selmerel.Core;
using Selmerel.Core.Multitenancy;

namespace Selmerel.ApiFramework.Services;

/// <summary>
/// Result of tenant resolution from bot context
/// </summary>
public class TenantResolutionResult
{
    /// <summary>
    /// Whether tenant resolution was successful
    /// </summary>
    public bool IsSuccess { get; set; }
    
    /// <summary>
    /// Resolved user identifier
    /// </summary>
    public string UserId { get; set; }
    
    /// <summary>
    /// Resolved user name
    /// </summary>
    public string UserName { get; set; }
    
    /// <summary>
    /// Resolved email address
    /// </summary>
    public string Email { get; set; }
    
    /// <summary>
    /// Resolved organization identifier
    /// </summary>
    public string OrganizationId { get; set; }
    
    /// <summary>
    /// Resolved tenant name
    /// </summary>
    public string TenantName { get; set; }
    
    /// <summary>
    /// Resolved user object (if found)
    /// </summary>
    public User User { get; set; }
    
    /// <summary>
    /// Resolved app configuration (if found)
    /// </summary>
    public IAppConfig AppConfig { get; set; }
    
    /// <summary>
    /// Error message if resolution failed
    /// </summary>
    public string ErrorMessage { get; set; }
    
    /// <summary>
    /// Error type for categorizing failures
    /// </summary>
    public TenantResolutionErrorType ErrorType { get; set; }
    
    /// <summary>
    /// Whether the target tenant is different from current context
    /// </summary>
    public bool RequiresTenantSwitch { get; set; }
    
    /// <summary>
    /// Conversation ID for persistence
    /// </summary>
    public string ConversationId { get; set; }
    
    /// <summary>
    /// Additional context data for debugging
    /// </summary>
    public object Context { get; set; }
}

/// <summary>
/// Types of tenant resolution errors
/// </summary>
public enum TenantResolutionErrorType
{
    None,
    UserNotFound,
    OrganizationNotFound,
    TenantNotFound,
    UserNotAuthorized,
    InvalidUserIdentifier,
    ServiceError
}
