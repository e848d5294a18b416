/*
 * Integration tests that resolve REST request paths to catalog resources through stored path
 * segments, run against a SQL Server database on the local machine. Before each test, Initialize
 * empties the artifact and segment tables. It then stores one resource artifact per path template
 * and method, splitting each template into segments linked to that artifact's id. Each test wraps
 * a request path and method in a queued HTTP message, gets a query from
 * EndpointPathSegmentQueryBuilder and runs it through the artifact persister. Positive cases
 * expect the first row's ArtifactPath to equal the template plus the method; negative cases expect
 * no rows.
 */
using System.Collections.Generic;
using System.Data;
using System.Linq;
using Selmerel.Core;
using Selmerel.DataContracts.Server;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.REST;
using Selmerel.DataTransfer.REST.HttpContext;
using Selmerel.Oql;
using Selmerel.Oql.MessageQueue;
using Selmerel.Transfer.Server;
using Microsoft.VisualStudio.TestTools.UnitTesting;

namespace Selmerel.Transfer.Tests;

[TestClass]
public class EndpointSegmentTester
{
    private readonly IDbProvider Provider;
    private readonly DatabaseInfo DbInfo;
    private readonly DbPersisterWithParams<EndpointPathSegment> Persister;
    private readonly ResourceCatalogArtifactPersister ResourceCatalogArtifactPersister;
    private readonly EndpointPathSegmentBuilder Builder;

    /// <summary>
    /// Replaces the provider manager on JaldaLinContext before asking it for the SqlClient
    /// provider, so every test class instance uses a fresh manager.
    /// </summary>
    public EndpointSegmentTester()
    {
        var providerType = DataProviderType.SqlClient;

        JaldaLinContext.DbProvidersFreeToUse = new DbProviderManagerFreeToUse();
        Provider = JaldaLinContext.DbProvidersFreeToUse.GetDbProvider(providerType);

        // Integrated-security connection to a database on the local server; every test and the
        // setup need it to be reachable.
        DbInfo = new DatabaseInfo(Provider, "Server=localhost;Database=SelmerelDefault;Trusted_Connection=True;");

        Persister = new DbPersisterWithParams<EndpointPathSegment>(DbInfo, false, false, true);
        ResourceCatalogArtifactPersister = new ResourceCatalogArtifactPersister(DbInfo);

        Builder = new EndpointPathSegmentBuilder();
    }

    [TestInitialize]
    public void Initialize()
    {
        // One connection serves the whole setup; the using declaration disposes it when Initialize
        // returns.
        using var connection = DbInfo.CreateAndOpenConnection();

        // Clearing first makes every test start from the same 25 artifacts, whatever earlier runs
        // left behind.
        ClearTables(connection);

        // The templates mix literal segments and braced parameters. Several share prefixes (Users,
        // Orders, Profiles, Departments), and one pair differs only by Method versus Methods. The
        // positive and negative cases use this to check that matching respects segment count,
        // literal text and HTTP method.
        var Paths = new List<(string Path, string Method)>
        {
            ("/Resource/Method/1", "GET"),
            ("/Resource/Users/{UserId}", "GET"),
            ("/Resource/Users/{UserId}/Settings", "PUT"),
            ("/Resource/Orders/{OrderId}", "GET"),
            ("/Resource/Orders/{OrderId}/Items/{ItemId}", "PATCH"),
            ("/Resource/Departments/{DepartmentId}/Teams", "GET"),
            ("/Resource/Departments/{DepartmentId}/Employees/{EmployeeId}", "PUT"),
            ("/Resource/Products/{ProductId}/Reviews", "POST"),
            ("/Resource/Files/{FileId}/Download", "GET"),
            ("/Resource/Search", "GET"),
            ("/Resource/Notifications/{NotificationId}", "DELETE"),
            ("/Resource/Reports/{ReportId}/Generate", "POST"),
            ("/Resource/Analytics/{MetricId}/Trends", "GET"),
            ("/Resource/Locations/{LocationId}/Stores/{StoreId}", "GET"),
            ("/Resource/Transactions/{TransactionId}", "DELETE"),
            ("/Resource/Profiles/{ProfileId}/ContactInfo", "PUT"),
            ("/Resource/Profiles/{ProfileId}", "DELETE"),
            ("/Resource/Categories/{CategoryId}/Products", "GET"),
            ("/Resource/Events/{EventId}/Participants/{ParticipantId}", "POST"),
            ("/Resource/Chats/{ChatId}/Messages", "POST"),
            ("/Resource/Tasks/{TaskId}/Subtasks/{SubtaskId}", "PATCH"),
            ("/Resource/Methods/All", "GET"),
            ("/Resource/Systems/{SystemId}/Updates", "POST"),
            ("/Resource/Configuration/{ConfigId}", "GET"),
            ("/Resource/Users/{UserId}/Sessions/Current", "DELETE")
        };

        foreach (var (path, method) in Paths)
        {
            // The artifact is saved before its segments so that its Id, read right after Save, can
            // be copied onto each segment.
            var artifact = BuildArtifact(path, method);
            ResourceCatalogArtifactPersister.Save(artifact, connection);
            var segments = Builder.Build(path, method);
            segments.ForEach(s => s.ArtifactId = artifact.Id);
            segments.ForEach(s => Persister.Save(s, connection));
        }
        return;

        ResourceCatalogArtifact BuildArtifact(string path, string method)
        {
            return new ResourceCatalogArtifact()
            {
                ArtifactPath = path + method,
                ArtifactType = CatalogArtifactType.Resource,
                DeploymentId = 0,
                DataQualityEnabled = false,
                SizeInBytes = 0,
                FilePath = new FilePath()
            };
        }
    }

    private void ClearTables(IDbConnection connection)
    {
        ResourceCatalogArtifactPersister.Delete(new SqlWhere(), connection);
        Persister.Delete(new SqlWhere(), connection);
    }

    /// <summary>
    /// Each row gives a request path under /api/publishing, its method, and the template and method
    /// it should resolve to. For example, /api/publishing/Resource/Users/101 with GET should match
    /// /Resource/Users/{UserId}, so the expected ArtifactPath is /Resource/Users/{UserId}GET.
    /// /Users/3030/Sessions/Current must instead pick the longer Users template.
    /// </summary>
    [TestMethod]
    [DataRow("/api/publishing/Resource/Method/1", "GET", "/Resource/Method/1", "GET")]
    [DataRow("/api/publishing/Resource/Users/101", "GET", "/Resource/Users/{UserId}", "GET")]
    [DataRow("/api/publishing/Resource/Users/102/Settings", "PUT", "/Resource/Users/{UserId}/Settings", "PUT")]
    [DataRow("/api/publishing/Resource/Orders/2020", "GET", "/Resource/Orders/{OrderId}", "GET")]
    [DataRow("/api/publishing/Resource/Orders/2021/Items/9876", "PATCH", "/Resource/Orders/{OrderId}/Items/{ItemId}", "PATCH")]
    [DataRow("/api/publishing/Resource/Departments/10/Teams", "GET", "/Resource/Departments/{DepartmentId}/Teams", "GET")]
    [DataRow("/api/publishing/Resource/Departments/11/Employees/321", "PUT", "/Resource/Departments/{DepartmentId}/Employees/{EmployeeId}", "PUT")]
    [DataRow("/api/publishing/Resource/Products/5555/Reviews", "POST", "/Resource/Products/{ProductId}/Reviews", "POST")]
    [DataRow("/api/publishing/Resource/Files/7890/Download", "GET", "/Resource/Files/{FileId}/Download", "GET")]
    [DataRow("/api/publishing/Resource/Search", "GET", "/Resource/Search", "GET")]
    [DataRow("/api/publishing/Resource/Notifications/9999", "DELETE", "/Resource/Notifications/{NotificationId}", "DELETE")]
    [DataRow("/api/publishing/Resource/Reports/1234/Generate", "POST", "/Resource/Reports/{ReportId}/Generate", "POST")]
    [DataRow("/api/publishing/Resource/Analytics/5678/Trends", "GET", "/Resource/Analytics/{MetricId}/Trends", "GET")]
    [DataRow("/api/publishing/Resource/Locations/4321/Stores/7654", "GET", "/Resource/Locations/{LocationId}/Stores/{StoreId}", "GET")]
    [DataRow("/api/publishing/Resource/Transactions/6789", "DELETE", "/Resource/Transactions/{TransactionId}", "DELETE")]
    [DataRow("/api/publishing/Resource/Profiles/9876/ContactInfo", "PUT", "/Resource/Profiles/{ProfileId}/ContactInfo", "PUT")]
    [DataRow("/api/publishing/Resource/Profiles/1234", "DELETE", "/Resource/Profiles/{ProfileId}", "DELETE")]
    [DataRow("/api/publishing/Resource/Categories/1122/Products", "GET", "/Resource/Categories/{CategoryId}/Products", "GET")]
    [DataRow("/api/publishing/Resource/Events/4321/Participants/1234", "POST", "/Resource/Events/{EventId}/Participants/{ParticipantId}", "POST")]
    [DataRow("/api/publishing/Resource/Chats/9876/Messages", "POST", "/Resource/Chats/{ChatId}/Messages", "POST")]
    [DataRow("/api/publishing/Resource/Tasks/1111/Subtasks/2222", "PATCH", "/Resource/Tasks/{TaskId}/Subtasks/{SubtaskId}", "PATCH")]
    [DataRow("/api/publishing/Resource/Methods/All", "GET", "/Resource/Methods/All", "GET")]
    [DataRow("/api/publishing/Resource/Systems/3141/Updates", "POST", "/Resource/Systems/{SystemId}/Updates", "POST")]
    [DataRow("/api/publishing/Resource/Configuration/5678", "GET", "/Resource/Configuration/{ConfigId}", "GET")]
    [DataRow("/api/publishing/Resource/Users/3030/Sessions/Current", "DELETE", "/Resource/Users/{UserId}/Sessions/Current", "DELETE")]
    public void PositiveTest(string requestPath, string method, string resolvesTo, string resolvesToMethod)
    {
        using var connection = DbInfo.CreateAndOpenConnection();

        var httpRequest = new HttpRequestQueueMessage();
        // The path and method go into a serializable HTTP context stored on a queue message, which
        // is what the query builder receives.
        httpRequest.SetObject(new TransferServer(null), new SerializableHttpContext()
        {
            Request = new RestRequestContext()
            {
                Path = requestPath,
                Method = method
            }
        });

        // This local Builder shadows the segment-builder field; it turns the request into a query
        // that the provider then wraps in a command.
        var Builder = new EndpointPathSegmentQueryBuilder(httpRequest, DbInfo);
        var query = Builder.BuildQuery();

        // The command is bound to the open connection before RunSqlQuery executes it.
        var cmd = DbInfo.GetProvider().CreateCommand(query);
        cmd.Connection = connection;
        var result = ResourceCatalogArtifactPersister.RunSqlQuery(cmd).ToArray();

        // Non-emptiness is checked first so that result[0] exists; only the first row is compared,
        // so additional matching rows would not fail the test.
        Assert.IsTrue(result.Length != 0);
        Assert.AreEqual(resolvesTo + resolvesToMethod, result[0].ArtifactPath);
    }

    /// <summary>
    /// Each row should match nothing. The cases are misspelled literals (Metho, Useers, Item,
    /// Deparments), known paths with the wrong method (ContactInfo and Transactions with GET,
    /// Messages with DELETE), a missing parameter segment (Profiles/ContactInfo) and an extra
    /// trailing segment (Download/Extra).
    /// </summary>
    [TestMethod]
    [DataRow("/api/publishing/Resource/Metho/1", "GET")]
    [DataRow("/api/publishing/Resource/Useers/101", "GET")]
    [DataRow("/api/publishing/Resource/Orders/2020/Item/9876", "PATCH")]
    [DataRow("/api/publishing/Resource/Deparments/10/Teams", "GET")]
    [DataRow("/api/publishing/Resource/Profiles/9876/ContactInfo", "GET")]
    [DataRow("/api/publishing/Resource/Transactions/6789", "GET")]
    [DataRow("/api/publishing/Resource/Chats/9876/Messages", "DELETE")]
    [DataRow("/api/publishing/Resource/Profiles/ContactInfo", "PUT")]
    [DataRow("/api/publishing/Resource/Files/7890/Download/Extra", "GET")]
    public void NegativeTest(string requestPath, string method)
    {
        using var connection = DbInfo.CreateAndOpenConnection();

        var httpRequest = new HttpRequestQueueMessage();
        httpRequest.SetObject(new TransferServer(null), new SerializableHttpContext()
        {
            Request = new RestRequestContext()
            {
                Path = requestPath,
                Method = method
            }
        });

        var Builder = new EndpointPathSegmentQueryBuilder(httpRequest, DbInfo);
        var query = Builder.BuildQuery();

        var cmd = DbInfo.GetProvider().CreateCommand(query);
        cmd.Connection = connection;
        var result = ResourceCatalogArtifactPersister.RunSqlQuery(cmd).ToArray();

        // Passes only when the query returns no rows at all.
        Assert.IsTrue(result.Length == 0);
    }
}
