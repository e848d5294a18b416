using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server.Server_Interfaces;
using Selmerel.DataContracts.Server.Server_Entities;

namespace Selmerel.DataTransfer.MessageQueue;

public record StartNonJobQueueMessage(long JobId, string TenantName, string AuthToken, User User)
    : LongWrapper(JobId, TenantName), IHasAuthToken, IHasUserInfo
{

    /// <summary>
    /// Parameterless constructor leaves User null and both strings empty, so consumers must handle
    /// a missing user.
    /// </summary>
    public StartNonJobQueueMessage() : this(0, "", "", null)
    {

    }

    /// <summary>
    /// Redeclared as settable so the auth token can be assigned after construction.
    /// </summary>
    public string AuthToken { get; set; } = AuthToken;
    public User User { get; set; } = User;

    // The auth token is masked, as in StartJobQueueMessage, so its value does not show up where
    // the message is logged.
    protected override bool PrintMembers(System.Text.StringBuilder builder)
    {
        base.PrintMembers(builder);
        builder.Append($", JobId = {JobId}, AuthToken = {(AuthToken is null ? "null" : "***")}, User = {User}");
        return true;
    }
}
