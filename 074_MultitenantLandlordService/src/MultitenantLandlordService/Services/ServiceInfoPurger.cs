/*
 * Runs hourly and deletes service-info rows from the tenant database that are both inactive and
 * created more than 14 days ago.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.Oql;
using MultitenantLandlordService.Services.PeriodicBackgroundServices;

namespace MultitenantLandlordService.Services
{
    public class ServiceInfoPurger: PeriodicBackgroundService
    {
        protected override TimeSpan Period => TimeSpan.FromHours(1);

        /// <summary>
        /// Builds a new persister on every access.
        /// </summary>
        private ServiceInfoPersister Persister => new ServiceInfoPersister(JaldaLinContext.MultitenantConfig.TenantDbInfo);

        protected override Task TickAsync(CancellationToken ct)
        {
            // The cutoff is local time minus 14 days, and the less-than test keeps a row created
            // exactly at the cutoff.
            var fromTime = DateTime.Now.AddDays(-14);

            var expression = new SqlWhere();
            SqlExpression whereClause = SqlBinaryOperator.Create("CreateDtTm", fromTime, SqlBinaryOperatorType.LessThan);
            SqlExpression isActive = SqlBinaryOperator.Create("IsActive", false);
            expression.AddExpression(whereClause, SqlBinaryOperatorType.And);
            expression.AddExpression(isActive, SqlBinaryOperatorType.And);
            // When TenantDbInfo is null the connection is null and nothing is deleted; otherwise
            // the connection is disposed when the tick returns.
            using var connection = JaldaLinContext.MultitenantConfig.TenantDbInfo?.CreateAndOpenConnection();
            if (connection != null)
            {
                Persister.Delete(expression, connection);
            }

            return Task.CompletedTask;
        }
    }
}
