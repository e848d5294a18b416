/*
 * Handles MassTransit fault messages. A failed StartJobQueueMessage gets the fault details written
 * onto its job record, while any other fault is written out as text. Both paths end by raising a
 * MassTransitFaultEvent. FaultExtensions folds the exception list of a fault into one ErrorInfo
 * chain linked through InnerErrorInfo.
 */
using System.Text;
using Selmerel.Core;
using Selmerel.DataTransfer.MessageQueue;
using Selmerel.Events;
using Selmerel.Events.ServerEvents;
using Selmerel.Oql;
using Selmerel.Transfer.Server;
using DbPersister = Selmerel.Transfer.Server.JobInfoPersister;
using MassTransit;

namespace Selmerel.ApiFramework;

public class StartJobFaultHandler : IConsumer<Fault<StartJobQueueMessage>>
{
    public Task Consume(ConsumeContext<Fault<StartJobQueueMessage>> context)
    {
        var message = context.Message.Message;
        long jobId = message.JobId;
        ErrorInfo errorInfo = context.ToErrorInfo();

        // If loading or updating the job fails, the raised event carries that handling error
        // instead of the original fault, and the consumer still returns without throwing.
        try
        {
            var server = JaldaLinContext.GetInstance(message.TenantName);
            var jobPersister = new DbPersister(server);
            var jobInfo = jobPersister.GetJobInfoById(jobId);

            jobInfo.ErrorInfo = errorInfo;
            jobInfo.Status = JobStatus.AbortedByUser.GetDescription();

            // The update runs on a connection opened just for it, which is disposed when the
            // method ends.
            var persister = new JobInfoPersisterWithParams(server.DbInfo);

            using var connection = server.DbInfo.CreateAndOpenConnection();

            persister.Update(jobInfo, connection);

            JaldaLinContext.EventManager.RaiseEvent(new MassTransitFaultEvent(errorInfo));
        }
        catch (Exception e)
        {
            var ex = new ErrorInfo(e.Message, e);
            JaldaLinContext.EventManager.RaiseEvent(new MassTransitFaultEvent(ex));
        }

        return Task.CompletedTask;
    }
}

public class GeneralFaultHandler : IConsumer<Fault>
{
    public Task Consume(ConsumeContext<Fault> context)
    {
        var faultInfo = new StringBuilder();

        faultInfo.AppendLine("General Fault:");

        foreach (var ex in context.Message.Exceptions)
        {
            faultInfo.AppendLine($"Exception: {ex.ExceptionType} – {ex.Message}");
        }

        faultInfo.AppendLine("Transport Headers:");

        // Each transport header of the faulted message is appended as "key = value", one per line.
        foreach (var header in context.ReceiveContext.TransportHeaders.GetAll())
        {
            faultInfo.AppendLine($"  {header.Key} = {header.Value}");
        }

        var errorInfo = new ErrorInfo(faultInfo.ToString());
        JaldaLinContext.EventManager.RaiseEvent(new MassTransitFaultEvent(errorInfo));

        return Task.CompletedTask;
    }
}

public static class FaultExtensions
{
    public static ErrorInfo ToErrorInfo<T>(this ConsumeContext<Fault<T>> ctx) where T : class
    {
        // A null or empty exception array makes this comparison false, so the result is a
        // placeholder message.
        if (ctx.Message.Exceptions?.Length > 0)
        {
            return ChainAll(ctx.Message.Exceptions);
        }
        return new ErrorInfo("Unknown fault: no ExceptionInfo.");
    }
    /// <summary>
    /// Each entry is mapped together with its own inner exceptions, then appended after the deepest
    /// node of the chain built so far. Example: the infos [A with inner A1, B] give A → A1 → B,
    /// because the walk from tail A reaches A1 before B is attached.
    /// </summary>
    private static ErrorInfo ChainAll(ExceptionInfo[] infos)
    {
        ErrorInfo Map(ExceptionInfo ei) =>
            new ErrorInfo
            {
                Message = ei.Message,
                StackTrace = ei.StackTrace,
                ExceptionClassName = ei.ExceptionType,
                InnerErrorInfo = ei.InnerException is null ? null : Map(ei.InnerException)
            };

        ErrorInfo? head = null;
        ErrorInfo? tail = null;

        foreach (var ei in infos)
        {
            var node = Map(ei);
            if (head is null)
                head = node;
            else
            {
                // walk to the end of the existing chain
                while (tail!.InnerErrorInfo is not null) tail = tail.InnerErrorInfo;
                tail.InnerErrorInfo = node;
            }
            tail = node;
        }

        return head!;
    }
}
