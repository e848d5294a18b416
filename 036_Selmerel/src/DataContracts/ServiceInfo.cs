/*
 * Persisted ServiceInfo row recording a service instance's type, instance id, last heartbeat and
 * whether it is the primary poller.
 */
using System;
using Selmerel.Core;

namespace Selmerel.DataContracts;

[PersistableTable(TableName = "ServiceInfo")]
public class ServiceInfo: PersistableTableBase
{
    public bool IsPrimaryPoller { get; set; }
    public DateTime LastHeartBeat { get; set; }
    public ProductType ServiceType { get; set; }
    public Guid InstanceId { get; set; }
}
