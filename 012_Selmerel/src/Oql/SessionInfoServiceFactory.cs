/*
 * Builds an IAiSessionInfoService: full clients use the current tenant's database, and other
 * callers must pass a DatabaseInfo.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using System;

namespace Selmerel.Oql;

    public class SessionInfoServiceFactory
    {
        public static IAiSessionInfoService Create(DatabaseInfo databaseInfo)
        {
            if (JaldaLinContext.IsFullClient)
            {
                return new SessionInfoService(JaldaLinContext.GetInstance(TenantContext.TenantName).DbInfo);
            }
            // The argument is checked only on this branch; full clients may pass null.
            ArgumentNullException.ThrowIfNull(databaseInfo);
            return new SessionInfoService(databaseInfo);
        }
    }
