/*
 * Preview job manager on the base contract, adding disposal of a preview job by id and preview and
 * visualize data requests.
 */
using Selmerel.Core;

namespace Selmerel.Transfer.Server
{
    public interface IPreviewJobManager : IJobManagerBase
    {
        Response<long> DisposePreviewJob(long jobId);

        Response<PreviewResponse> GetPreviewData(PreviewDataRequest requestInfo);

        Response<VisualizeResponse> GetVisualizeData(PreviewVisualizeRequest requestInfo);
    }
}
