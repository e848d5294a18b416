using System;
using Selmerel.Core;

namespace Selmerel.Transfer.Workflow;

/// <summary>
/// Sends the e-mail of a workflow task once: connects (with OAuth2 when the task is set so),
/// sends the message the task builds, and closes the connection. A preview sends nothing.
/// </summary>
internal class SendEMailProcessor : TaskProcessorBase
{
    public SendEMailProcessor(WorkflowRuntimeContext context, WorkflowItemDataSendEmail data)
        : base(context, data.Name)
    {
        Data = data;
    }

    private WorkflowItemDataSendEmail Data { get; }

    protected override void StartTask()
    {
        try
        {
            if (Context?.IsPreviewing != true)
            {
                using var client = Data.OAuth2AuthenticatorInfo.UseOAuth2Authentication
                    ? AsyncHelpers.RunAndResult(Data.CreateSmtpOAuth2Connection)
                    : Data.CreateSmtpConnection();
                client.Send(Data.CreateMessage());
            }
        }
        catch (Exception ex)
        {
            TaskMonitoringInfo.ErrorInfo = new ErrorInfo(ex);
            throw;
        }
        finally
        {
            RaiseCompleted();
        }
    }
}
