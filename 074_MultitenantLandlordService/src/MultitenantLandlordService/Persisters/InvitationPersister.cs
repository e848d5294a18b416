using System.Data;
using Selmerel.DataContracts;
using Selmerel.Core;
using Selmerel.Oql;

namespace MultitenantLandlordService.Persisters;

/// <summary>
/// Represents persister for the <see cref="Selmerel.DataContracts.Invitation"/> type
/// </summary>
public class InvitationPersister : DbPersisterWithParams<Selmerel.DataContracts.Invitation>
{
    /// <summary>
    /// Get an instance of the <see cref="InvitationPersister"/> type
    /// </summary>
    /// <param name="dbInfo"> Database contract of the db to use </param>
    public InvitationPersister(DatabaseInfo dbInfo)
        : base(dbInfo) { }

    /// <inheritdoc />
    public IEnumerable<Selmerel.DataContracts.Invitation> Query(IPersistableFilter filter,
        IDbConnection connection, IDbTransaction transaction = null)
    {
        // The query is built from the filter, and a null filter gives a start of 0 and no row
        // limit.
        var query = SqlDomBuilder.BuildQueryDomForFilter(typeof(Selmerel.DataContracts.Invitation), filter, DbInfo.Schema);

        var startCount = filter?.StartAt ?? 0;
        var recordCount = filter?.MaxItems ?? 0;

        // The top count covers the skipped rows too, since RunQuery drops the first startCount
        // itself; StartAt 20 with MaxItems 10 fetches the top 30.
        if(recordCount != 0)
        {
            query.Topn = new SqlTopn
            {
                Count = startCount + recordCount
            };
        }

        UpdateFilterQueryDom(query);

        var result = RunQuery(query, connection, transaction, startCount, recordCount);
        // Each expired row is written back on the same connection, inside the caller's
        // transaction, so a read can also update rows.
        result.ForEach(invitation => LazyExpireInvitation(invitation, connection, transaction));

        return result;
    }

    /// <summary>
    /// Remove an invitation from data store
    /// </summary>
    /// <param name="email"> Email belonging to the invitation to remove </param>
    /// <returns></returns>
    public void DeleteInvitationByEmail(string email, IDbConnection connection, IDbTransaction transaction = null)
    {
        // Deletes every invitation row with this email, not only the first.
        var deleteQuery = new SqlDelete("Invitation")
        {
            Where = new SqlWhere
            {
                Expression = new SqlBinaryOperator(new SqlColumn("Email"), new SqlConstant(email), SqlBinaryOperatorType.Equal)
            }
        };

        var sqlToDelete = DbInfo.GenerateSql(deleteQuery);
        // The transaction argument is passed on, so this delete runs inside it.
        Provider.ExecuteNonQuery(sqlToDelete, connection, transaction);
    }

    /// <summary>
    /// Remove an invitation from data store
    /// </summary>
    /// <param name="token"> Token belonging to the invitation to remove </param>
    /// <returns></returns>
    public void DeleteInvitationByToken(Guid token, IDbConnection connection, IDbTransaction transaction = null)
    {
        var deleteQuery = new SqlDelete("Invitation")
        {
            Where = new SqlWhere
            {
                Expression = new SqlBinaryOperator(new SqlColumn("Token"), new SqlConstant(token), SqlBinaryOperatorType.Equal)
            }
        };

        // As with the email delete, this runs inside the given transaction.
        var sqlToDelete = DbInfo.GenerateSql(deleteQuery);
        Provider.ExecuteNonQuery(sqlToDelete, connection, transaction);
    }

    /// <summary>
    /// Remove all invitations associated with an Organization Id
    /// </summary>
    /// <param name="organizationId"> The Id of the organization</param>
    /// <returns></returns>
    public void DeleteOrganizationInvitation(Guid organizationId, IDbConnection connection)
    {
        var sqlWhere = new SqlWhere
        {
            Expression = new SqlBinaryOperator(new SqlColumn("OrganizationId"),
                new SqlConstant(organizationId), SqlBinaryOperatorType.Equal)
        };

        Delete(sqlWhere, connection);
    }

    /// <summary>
    /// Update an invitation in the data store
    /// </summary>
    /// <param name="obj"> The invitation to update </param>
    /// <param name="connection"> The database connection </param>
    /// <param name="transaction"> The transaction to use </param>
    /// <returns> The result of the update </returns>
    public int UpdateInvitation(Selmerel.DataContracts.Invitation obj, IDbConnection connection, IDbTransaction transaction = null)
    {
        return Update(obj, connection, transaction);
    }

    /// <summary>
    /// An invitation with no expiry never expires, and one past its time is marked expired and
    /// saved as soon as it is read.
    /// </summary>
    private void LazyExpireInvitation(Selmerel.DataContracts.Invitation invitation, IDbConnection connection, IDbTransaction transaction)
    {
        if (invitation.ExpiresAt.HasValue)
        {
            // Compared in UTC, so ExpiresAt must be stored as UTC.
            var currentTime = DateTime.UtcNow;
            
            // Check if expiration time has passed
            if (currentTime > invitation.ExpiresAt.Value)
            {
                // Mark as expired
                invitation.Status = InvitationRequestStatus.Expired;
                
                // Update in database
                Update(invitation, connection, transaction);
            }
        }
    }
}
