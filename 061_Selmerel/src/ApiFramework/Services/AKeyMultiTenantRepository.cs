/*
 * Stores and loads ASP.NET Core Data Protection key XML in the tenant database named by
 * JaldaLinContext.MultitenantConfig, through ServerKeyPersister. Both methods first check that a
 * multitenant database is set up; until then reads return an empty list and writes are dropped.
 * Each call opens its own server-management connection, and the using declaration closes it when
 * the method returns.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Xml.Linq;
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server;
using Selmerel.DataTransfer.Server.Server_Management.Persisters;
using Microsoft.AspNetCore.DataProtection.Repositories;

namespace Selmerel.ApiFramework.Services;

public class AKeyMultiTenantRepository : IXmlRepository
{
    public IReadOnlyCollection<XElement> GetAllElements()
    {
        var dbInfo = JaldaLinContext.MultitenantConfig?.TenantDbInfo;

        // With no tenant database there is nowhere to read keys from, so Data Protection is handed
        // an empty key ring.
        if (!JaldaLinContext.IsMultiTenantDbSetup || dbInfo.IsNotSet)
        {
            return new List<XElement>().AsReadOnly();
        }

        var serverKeyPersister = new ServerKeyPersister(dbInfo);

        using var connection = dbInfo.CreateAndOpenConnection(HostConnectionUsage.ServerManagement);
        // A null where clause loads every stored key row, and only the XML of each row is
        // returned.
        return serverKeyPersister.Query(whereClause: null, schema: dbInfo.Schema, connection: connection)
            .Select(k => k.XElement)
            .ToList()
            .AsReadOnly();
    }

    public void StoreElement(XElement element, string friendlyName)
    {
        var dbInfo = JaldaLinContext.MultitenantConfig?.TenantDbInfo;

        if (!JaldaLinContext.IsMultiTenantDbSetup || dbInfo.IsNotSet)
        {
            return;
        }

        var serverKeyPersister = new ServerKeyPersister(dbInfo);

        // The friendly name Data Protection supplies becomes the row name, and the creation time
        // is local time.
        var serverKey = new ServerKey()
        {
            Name = friendlyName,
            CreateDtTm = DateTime.Now,
            UpdateDtTm = DateTime.MinValue,
            XElement = element
        };

        using var connection = dbInfo.CreateAndOpenConnection(HostConnectionUsage.ServerManagement);
        serverKeyPersister.Save(obj: serverKey, connection: connection, schema: dbInfo.Schema);
    }
}
