/*
 * Builds a lineage graph from every deployment's cluster archive and from all scheduled jobs, then
 * saves it to a file. The build reports progress to the user through NotificationService at 0, 5,
 * up to 70 across the deployments, then 80, 90, 95 and 100. The result is kept in the instance's
 * Graph property. GetLineageGraph serializes whatever Graph holds, which is an empty graph until
 * GenerateLineageGraph has run on this instance.
 */
using Selmerel.Core;
using Selmerel.DataTransfer;
using Selmerel.Localization;
using ScheduledJobTransferPersister = Selmerel.Transfer.Server.ScheduledJobTransferPersister;
using Selmerel.Transfer;
using Selmerel.Transfer.Server;
using Microsoft.AspNetCore.Http;
using Swashbuckle.AspNetCore.Swagger;
using System.Xml.Serialization;
using static Selmerel.DataTransfer.LineageConstants;

namespace Selmerel.TransferServiceSkeleton.Services;

public class LineageImpactGeneratorService : IServerLineageManager
{
    public NotificationService NotificationService { get; set; } 
    private LineageGraph Graph { get; set; } = new LineageGraph();
    private readonly IServerComponentHost _Host;
    private readonly string _DeploymentDirectory;
    private readonly UserInfo _UserInfo;

    public LineageImpactGeneratorService(IProvidesHost tenantService,NotificationService notificationService,IHttpContextAccessor contextAccessor)
    {
        // The cast throws if the current server is not a TransferServer. The user name is null
        // when there is no HTTP context.
        _Host = (TransferServer)tenantService.GetCurrentServer();
        _DeploymentDirectory = _Host.ClusterSettings.DeploymentDirectory.UncPath;
        NotificationService = notificationService;
        _UserInfo = new UserInfo{UserName = contextAccessor.HttpContext?.User.Identity?.Name};
    }

    /// <summary>
    /// Creates the lineage file path on first use and saves it into the cluster settings, so later
    /// calls reuse it. Example: deployment directory D gives D combined with "&lt;new guid&gt;-"
    /// followed by FileName. A save that returns ErrorInfo throws with its message.
    /// </summary>
    private string GetLineageFilePath()
    {
        if(string.IsNullOrWhiteSpace(_DeploymentDirectory))
        {
            throw new Exception(Localizable.Messages.ClusterDeploymentisnotspecifiedPleasespecifydeploymentdirectoryinClusterSettings.Text);
        }

        if (string.IsNullOrWhiteSpace(_Host.ClusterSettings.LineageFilePath))
        {
            var guid = Guid.NewGuid();
            var fileName = $"{guid}-{FileName}";
            var path = Path.Combine(_DeploymentDirectory, fileName);
            
            var clusterSettings = _Host.ClusterSettings;
            clusterSettings.LineageFilePath = path;
            
            var response = _Host.Admin.SaveClusterSettings(clusterSettings,_UserInfo);
            if(response.ErrorInfo is not null)
                throw new Exception(response.ErrorInfo.Message);
            
            return path;
        }

        return _Host.ClusterSettings.LineageFilePath;
    }

    /// <summary>
    /// Failures are returned in the response as Error with ErrorInfo instead of being thrown. The
    /// request argument is not read.
    /// </summary>
    public Response<LineageGraphResponse> GetLineageGraph(LineageGraphReqeust requestInfo)
    {
        var response = new Response<LineageGraphResponse>();
        try
        {
            var graph = new LineageGraphResponse
            {
                LineageGraph = SerializeGraph(Graph)
            };

            response.Result = graph;
        }
        catch (Exception ex)
        {
            response.ResponseType = CommandResponseType.Error;
            response.ErrorInfo = new ErrorInfo(ex);
        }
        return response;
    }

    public void GenerateLineageGraph()
    {
        try
        {
          BuildLineage();          
        }
        catch
        {
            throw;
        }
    }

    /// <summary>
    /// Serializes the graph to an XML string; a null graph gives null.
    /// </summary>
    private string SerializeGraph(LineageGraph graph)
    {
        if(graph is null) return null;
        var serializer = new XmlSerializer(typeof(LineageGraph));

        using var writer = new StringWriter();
        serializer.Serialize(writer, graph);
            
        return writer.ToString();
    }

    private void NotifyUser(EventProgressStatus status, int progress, string message = null)
    {
        var progressEvent = new EventProgressDTO<string>
        {
            Data = message,
            Status = status,
            Progress = progress
        };
        NotificationService.SendNotificationToUser<EventProgressDTO<String>>(progressEvent);
    }

    /// <summary>
    /// Order matters: deployment archives seed the builder, jobs are added to it, and the graph is
    /// deduplicated before it is stored and saved. When no archive could be processed, an empty
    /// graph is saved instead.
    /// </summary>
    private void BuildLineage()
    {
        NotifyUser(EventProgressStatus.Running, 0, Localizable.Messages.BuildingLineageGraph.Text);
        var deployments = GetDeployments().ToArray();
        var builder = BuildDeployments(deployments);

        if (builder is not null)
        {
            NotifyUser(EventProgressStatus.Running, 80);
            AddJobs(builder,deployments);
            NotifyUser(EventProgressStatus.Running, 90);
            builder.DedupGraph();
            Graph = builder.Graph;
        }
        else
        {
            Graph = new LineageGraph();
        }
        SaveGraph();

        NotifyUser(EventProgressStatus.Completed, 100, Localizable.Messages.LineageGraphBuildingComplete.Text);
    }

    /// <summary>
    /// The builder is created from the first archive that opens, unless one is passed in. A
    /// deployment whose archive fails to open or build is skipped without notice. Progress steps by
    /// 70 divided by the count, using integer division. With 3 deployments the step is 23, giving
    /// 23, 46 and 69. With more than 70 deployments the step is 0.
    /// </summary>
    private ArchiveLineageBuilder BuildDeployments(IEnumerable<Deployment> deployments,ArchiveLineageBuilder builder = null)
    {
        var deploymentsArray = deployments.ToArray();
        for (int i = 0; i < deploymentsArray.Length; i++)
        {
            var dep = deploymentsArray[i];
            try
            {
                int progress = (i + 1) * (70 / deploymentsArray.Length);
                NotifyUser(EventProgressStatus.Running, progress);
                using var archive = LorlaviaArchive.Create(dep.ClusterArchiveFilePath);
                
                builder ??= CreateLineageBuilder(archive);

                // The archive is given the deployment's name before lineage is built from it.
                archive.Name = dep.Name;
                builder.BuildLineage(archive, dep);
                archive.Close();
            }
            catch
            {
                continue;
            }
        }
        return builder;
    }

    /// <summary>
    /// Each scheduled job is linked to the deployment whose Id equals its DeploymentId. When none
    /// matches, null is passed to AddScheduledJob.
    /// </summary>
    private void AddJobs(ArchiveLineageBuilder builder, IEnumerable<Deployment> deployments) 
    {
        var jobsList = GetScheduledJobs();
        foreach (var job in jobsList)
        {
            var dep = GetDeployment(job,deployments.ToArray());

            builder.AddScheduledJob(job, dep);
        }
    }
    
    private Deployment GetDeployment(ScheduledJob job, IEnumerable<Deployment> deployments) => deployments.FirstOrDefault(dep => dep.Id == job.DeploymentId);

    /// <summary>
    /// Queries every deployment with no filter over a read connection that is disposed when the
    /// method returns.
    /// </summary>
    private IEnumerable<Deployment> GetDeployments()
    {
        using var connection = _Host.CreateAndOpenConnection(HostConnectionUsage.ReadWait);

        var deploymentspersister = new DeploymentPersister(_Host);
        var deployments = XmlConverter.CloneObject(deploymentspersister.Query((IPersistableFilter)null, connection));

        NotifyUser(EventProgressStatus.Running, 5);
        
        return deployments;
    }

    private ArchiveLineageBuilder CreateLineageBuilder(LorlaviaArchive archive) => new(archive);

    private IEnumerable<ScheduledJob> GetScheduledJobs() => new ScheduledJobTransferPersister(_Host) { IsRuntime = true }.GetItems();

    /// <summary>
    /// The path is resolved at save time, so the first save may also write the cluster settings.
    /// </summary>
    private void SaveGraph()
    {
        try
        {
            var path = GetLineageFilePath();
            Graph.Save(path);
            
            NotifyUser(EventProgressStatus.Running, 95);
        }
        catch
        {
            throw;
        }
    }

}
