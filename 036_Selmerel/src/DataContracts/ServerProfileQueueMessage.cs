/*
 * Queue message that carries a server profile object directly, alongside the name of the tenant it
 * belongs to.
 */
using System;
using System.ComponentModel.DataAnnotations;
using Selmerel.Core;
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts;

[Serializable]
public class ServerProfileQueueMessage : IQueueMessage, IHasHostname
{
    #region Properties

    public ServerProfile? ServerProfile { get; set; }

    public string TenantName { get; set; }

    #endregion
}
