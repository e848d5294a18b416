/*
 * Base for queue messages whose payload is a single string, which subclasses such as
 * ServerDatabaseInfoQueueMessage fill with JSON.
 */
using System.CodeDom.Compiler;
using System.Collections.Concurrent;
using System.ComponentModel.DataAnnotations;
using System.Runtime.CompilerServices;
using Selmerel.DataContracts.Server.Server_Interfaces;

namespace Selmerel.DataContracts;

public abstract class StringWrapper : IQueueMessage, IHasHostname
{
    public string Value { get; set; }
    public string TenantName { get; set; }
}
