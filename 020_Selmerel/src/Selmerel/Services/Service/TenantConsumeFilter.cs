/*
 * A MassTransit consume filter that copies the tenant name, auth token and user from an incoming
 * message into TenantContext before the rest of the pipeline runs. Each value is assigned only
 * when the message implements the matching interface, so this filter leaves other TenantContext
 * values untouched.
 */
using System;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.DataContracts.Server.Server_Interfaces;
using MassTransit;

namespace Selmerel.Services.Service;

public class TenantConsumeFilter<T> : IFilter<ConsumeContext<T>>
    where T : class
{
    public async Task Send(
        ConsumeContext<T> context,
        IPipe<ConsumeContext<T>> next)
    {
        try
        {
            if (context.Message is IQueueMessage queueMessage)
            {
                TenantContext.TenantName = queueMessage.TenantName;
            }

            if (context.Message is IHasAuthToken authMessage)
            {
                TenantContext.AuthToken = authMessage.AuthToken;
            }

            if (context.Message is IHasUserInfo userMessage)
            {
                TenantContext.User = userMessage.User;
            }

            // next.Send runs the remaining pipeline and the consumer. Any exception from it or
            // from the assignments above is written to the console and rethrown, so MassTransit
            // still sees the failure.
            await next.Send(context);
        }
        catch (Exception e)
        {
            Console.WriteLine($"An error occurred while receiving message of type " +
                              $"{typeof(T).Name}. Exception: {e.Message}");
            throw;
        }
    }

    public void Probe(ProbeContext context)
    {
        // Names this filter in MassTransit's pipeline probe output.
        context.CreateFilterScope("TenantConsumeFilter");
    }
}
