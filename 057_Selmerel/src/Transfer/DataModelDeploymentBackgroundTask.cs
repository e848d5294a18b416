/*
 * Runs a data model deployment as a background task. On completion it deserializes the returned
 * context and throws one VirtualModelDeploymentException whose text is all the error messages
 * joined by newlines. A null ResultXml skips the check.
 */
using System.Data.Common;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Transfer.Dataflow;

namespace Selmerel.Transfer;

public class DataModelDeploymentBackgroundTask : BackgroundTask
{
    public DataModelDeploymentBackgroundTask(DataModelDeploymentContext taskInfo) : base("DataModelDeployment", "Deployment",
        taskInfo)
    {
    }


    protected override void OnCompleted()
    {
        base.OnCompleted();

        if (ResultXml == null)
        {
            return;
        }

        var result = ResultXml.XmlToClassObject<DataModelDeploymentContext>();
        var errors = result.ErrorMessages;
        if (errors.Count > 0)
        {
            var errorMsg = string.Join("\n", errors);
            throw new VirtualModelDeploymentException(errorMsg);
        }
    }
}
