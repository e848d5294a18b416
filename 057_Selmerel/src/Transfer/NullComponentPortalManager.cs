/*
 * Stands in for the portal manager: it implements IServerComponentPortalManager and keeps the
 * server and an ErrorInfo passed in at construction. Every member throws NotImplementedException.
 * As a result, any user, business entity, submission, mapping or target flow call made through it
 * fails at once instead of returning data.
 */
using System;
using Selmerel.Core;

namespace Selmerel.Transfer;

internal class NullComponentPortalManager : IServerComponentPortalManager
{
    private ErrorInfo errorInfo;

    private readonly Server.TransferServer transferServer;

    public NullComponentPortalManager(Server.TransferServer transferServer, ErrorInfo errorInfo)
    {
        this.transferServer = transferServer;
        this.errorInfo = errorInfo;
    }

    /// <summary>
    /// Delete and save calls throw before touching their argument, so nothing is persisted or
    /// removed. A null argument raises the same NotImplementedException.
    /// </summary>
    public void DeleteBusinessEntity(BusinessEntity entity)
    {
        throw new NotImplementedException();
    }

    public void DeleteSubmission(Submission sub)
    {
        throw new NotImplementedException();
    }

    public void DeleteUser(AUser user)
    {
        throw new NotImplementedException();
    }

    public Submission GetSubmission(long id)
    {
        throw new NotImplementedException();
    }

    public SubmissionAction GetSubmissionAction(long id)
    {
        throw new NotImplementedException();
    }

    public SubmissionAction[] GetSubmissionActions()
    {
        throw new NotImplementedException();
    }

    public Submission[] GetSubmissions()
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// Load and get calls throw the same exception instead of returning an empty array or null.
    /// This includes LoadBusinessEntity, whatever loadUsers is.
    /// </summary>
    public BusinessEntity[] LoadBusinessEntities()
    {
        throw new NotImplementedException();
    }

    public BusinessEntity LoadBusinessEntity(long id, bool loadUsers = false)
    {
        throw new NotImplementedException();
    }

    public AUser LoadUser(long id)
    {
        throw new NotImplementedException();
    }

    public AUser[] LoadUsers()
    {
        throw new NotImplementedException();
    }

    public void SaveBusinessEntity(BusinessEntity entity)
    {
        throw new NotImplementedException();
    }

    public void SaveMapping(Mapping map)
    {
        throw new NotImplementedException();
    }

    public void SaveSubmission(Submission sub)
    {
        throw new NotImplementedException();
    }

    public void SaveUser(AUser user)
    {
        throw new NotImplementedException();
    }

    public void SaveSubmissionAction(SubmissionAction action)
    {
        throw new NotImplementedException();
    }

    /// <summary>
    /// CreateEntity, InsertUser and InsertMapping throw before any Id could be produced, so callers
    /// never receive a new key from this class.
    /// </summary>
    public long CreateEntity(BusinessEntity entity)
    {
        throw new NotImplementedException();
    }

    public long InsertUser(AUser user)
    {
        throw new NotImplementedException();
    }

    public void DeleteMapping(Mapping map)
    {
        throw new NotImplementedException();
    }

    public Mapping GetMapping(long id)
    {
        throw new NotImplementedException();
    }

    public Mapping[] GetMappings()
    {
        throw new NotImplementedException();
    }

    public long InsertMapping(Mapping map)
    {
        throw new NotImplementedException();
    }

    public void DeleteTargetFlow(TargetFlow map)
    {
        throw new NotImplementedException();
    }

    public TargetFlow GetTargetFlow(long id)
    {
        throw new NotImplementedException();
    }

    public TargetFlow[] GetTargetFlows()
    {
        throw new NotImplementedException();
    }

    public void SaveTargetFlow(TargetFlow map)
    {
        throw new NotImplementedException();
    }
}
