/*
 * On a license update message, looks up the named tenant's host through the injected provider and
 * raises a license-modified configuration event on it. Nothing is awaited, so Consume returns an
 * already completed task.
 */
using Selmerel.Core;
using Selmerel.DataContracts;
using Selmerel.DataContracts.Server.Server_Entities;
using MassTransit;

namespace Selmerel.ApiFramework.Consumers;

public abstract class LicenseUpdateConsumerBase: IConsumer<LicenseUpdateMessage>
{
    private readonly IProvidesHost _tenantServices;

    protected LicenseUpdateConsumerBase(IProvidesHost tenantServices)
    {
        _tenantServices = tenantServices;
    }

    public Task Consume(ConsumeContext<LicenseUpdateMessage> context)
    {
        _tenantServices.GetHost(context.Message.TenantName).RaiseConfigInfoModified(ConfigInfoType.License, ConfigInfoAction.Modified);
        return Task.CompletedTask;
    }
}
