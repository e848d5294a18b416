/*
 * Stores user-owned AI dashboards and the chat messages pinned to them, and turns each pinned
 * message's stored JSON into chart or report data by running its query again. The two persisters
 * and the chat manager are created on first use from the current tenant server and then reused by
 * the same service instance. Each public method that returns a Response catches every exception
 * and reports it through ErrorInfo, ResponseType and HttpCode instead of throwing. Pinning reads
 * the message content, deserializes it as DashboardItemMetadata, rejects duplicates and items
 * without a report type, then stores the raw JSON. Reading a dashboard by id sends each stored
 * detail through ProcessDataForDashboardItem, which picks a database from the request's artifact
 * path, executes the query and builds graph or report data according to the request type.
 */
using System;
using System.Collections.Generic;
using System.Data;
using System.Linq;
using System.Text.Json;
using System.Threading.Tasks;
using Selmerel.Core;
using Selmerel.Core.AI.MCP.Services;
using Selmerel.DataContracts.Chat;
using Selmerel.DataTransfer;
using Selmerel.DataTransfer.Server.Chat;
using Selmerel.Transfer;
using Selmerel.Transfer.Server.Chat;

namespace Selmerel.TransferServiceSkeleton.Services
{
    public class AiDashboardService
    {
        /// <summary>
        /// These three fields stay null until their matching property is first read.
        /// </summary>
        private AiDashboardPersister _dashboardPersister;
        private AiDashboardDetailPersister _dashboardDetailPersister;
        private ChatManager _chatManager;
        private readonly IProvidesHost _tenantService;

        /// <summary>
        /// Only the tenant service is stored here, so no database connection info is read until a
        /// persister or the chat manager is first needed.
        /// </summary>
        public AiDashboardService(IProvidesHost tenantService)
        {
            _tenantService = tenantService;
        }

        private AiDashboardPersister DashboardPersister
        {
            get
            {
                // The ??= assignment builds the persister once per service instance, so DbInfo is
                // taken from whatever server is current at first access and reused after that.
                _dashboardPersister ??=
                    new AiDashboardPersister(
                        _tenantService.GetCurrentServer().DbInfo);

                return _dashboardPersister;
            }
        }

        private AiDashboardDetailPersister DashboardDetailPersister
        {
            get
            {
                _dashboardDetailPersister ??=
                    new AiDashboardDetailPersister(
                        _tenantService.GetCurrentServer().DbInfo);

                return _dashboardDetailPersister;
            }
        }

        private ChatManager ChatManager
        {
            get
            {
                // Built the same lazy way as the persisters, but it receives the whole current
                // server rather than only its DbInfo.
                _chatManager ??=
                    new ChatManager(_tenantService.GetCurrentServer());

                return _chatManager;
            }
        }

        public Response<AiDashboard> SaveAiDashboard(CreateAiDashboardDTO aiDashboardDTO, string userId)
        {
            var response = new Response<AiDashboard>();

            try
            {
                // An empty Guid in the DTO means "assign a new id". For example, Guid.Empty
                // becomes a fresh Guid, while any other id is kept as given.
                var newDashboard = new AiDashboard
                {
                    Id = aiDashboardDTO.Id == Guid.Empty ? Guid.NewGuid() : aiDashboardDTO.Id,
                    Name = aiDashboardDTO.Name,
                    UserId = userId,
                    UpdatedAt = DateTime.Now,
                    CreatedAt = DateTime.Now
                };

                DashboardPersister.SaveAiDashboard(newDashboard);
                // The returned entity is the object built above, not one read back from the
                // database.
                response.Result = newDashboard;
                return response;
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e);
                response.ResponseType = CommandResponseType.Error;
                response.HttpCode = HttpResponseCode.GeneralServerError;
                return response;
            }
        }

        public Response<AiDashboardDTO> GetAiDashboardById(Guid id)
        {
            var response = new Response<AiDashboardDTO>();

            try
            {
                var dashboard = DashboardPersister.GetAiDashboardsById(id);

                // A missing dashboard returns ResourceNotFound with no Result. Only exceptions
                // thrown later are mapped to GeneralServerError.
                if (dashboard is null)
                {
                    response.ErrorInfo = new ErrorInfo("Dashboard not found");
                    response.ResponseType = CommandResponseType.Error;
                    response.HttpCode = HttpResponseCode.ResourceNotFound;
                    return response;
                }

                // The details are loaded separately, and mapping runs each detail's query. The
                // cost of this call therefore grows with the number of pinned items, and details
                // whose processing yields null are left out.
                var details = DashboardDetailPersister.GetAiDashboardDetailByDashboardId(id);

                var aiDashboardDTO = MapToAiDashboardDTO(dashboard, details);

                response.Result = aiDashboardDTO;
                return response;
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e);
                response.ResponseType = CommandResponseType.Error;
                response.HttpCode = HttpResponseCode.GeneralServerError;
                return response;
            }
        }

        public Response<List<AiDashboardDTO>> GetAiDashboardByUserId(string userId)
        {
            var response = new Response<List<AiDashboardDTO>>();

            try
            {
                var aiDashboardItems = new List<AiDashboardDTO>();

                // Dashboards are mapped without details, so no report queries run here. A user
                // with no dashboards gets an empty, non-null list.
                foreach (var item in DashboardPersister.GetAiDashboardsByUserId(userId))
                {
                    aiDashboardItems.Add(MapToAiDashboardDTO(item));
                }

                response.Result = aiDashboardItems;
                return response;
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e);
                response.ResponseType = CommandResponseType.Error;
                response.HttpCode = HttpResponseCode.GeneralServerError;
                return response;
            }
        }

        public Response<bool> DeleteAiDashboard(Guid id)
        {
            var response = new Response<bool>();

            try
            {
                DashboardPersister.DeleteAiDashboard(id);
                // True means only that the persister call did not throw. It does not confirm that
                // a row with this id existed.
                response.Result = true;
                return response;
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e);
                response.ResponseType = CommandResponseType.Error;
                response.HttpCode = HttpResponseCode.GeneralServerError;
                response.Result = false;
                return response;
            }
        }

        /// <summary>
        /// The checks run in a fixed order: fetch the message, require content, check for an
        /// existing pin on this dashboard, then require a report type. The first check that fails
        /// decides the error returned.
        /// </summary>
        public async Task<Response<AiDashboardDetail>> SaveAiDashboardDetail(CreateAiDashboardDetailDTO aiDashboardDetailDTO)
        {
            var response = new Response<AiDashboardDetail>();

            try
            {
                DashboardItemMetadata itemMetadata = null;
                string metadata = string.Empty;

                var chatMessage = await ChatManager.GetMessageById(aiDashboardDetailDTO.MessageId);

                // The message must come back with AOk and a non-null Result. Otherwise the chat
                // manager's error fields are copied onto this response unchanged.
                if (chatMessage.HttpCode == HttpResponseCode.AOk && chatMessage.Result is not null)
                {
                    if (string.IsNullOrEmpty(chatMessage.Result.Content))
                    {
                        response.ErrorInfo = new ErrorInfo("Message does not have any content to pinned");
                        response.ResponseType = CommandResponseType.Error;
                        response.HttpCode = HttpResponseCode.BadRequest;
                        return response;
                    }
                    metadata = chatMessage.Result.Content;
                    // Content that is not valid JSON makes JsonSerializer throw JsonException,
                    // which the catch below reports as GeneralServerError. A JSON literal null
                    // yields a null itemMetadata, which is rejected further down.
                    itemMetadata = JsonSerializer.Deserialize<DashboardItemMetadata>(chatMessage.Result.Content);
                }
                else
                {
                    response.ErrorInfo = chatMessage.ErrorInfo;
                    response.ResponseType = chatMessage.ResponseType;
                    response.HttpCode = chatMessage.HttpCode;
                    return response;
                }

                // The duplicate check runs only after the message was fetched. For a missing
                // message, the caller therefore sees the chat error rather than "already pinned".
                if(DashboardDetailPersister.IsMessageAlreadyPinnedAgainstDashboard(aiDashboardDetailDTO.DashboardId, aiDashboardDetailDTO.MessageId))
                {
                    response.ErrorInfo = new ErrorInfo("Message already pinned");
                    response.ResponseType = CommandResponseType.Error;
                    response.HttpCode = HttpResponseCode.BadRequest;
                    return response;
                }

                if (itemMetadata is null || itemMetadata.ReportRequestType == null)
                {
                    response.ErrorInfo = new ErrorInfo("Request should have any report type");
                    response.ResponseType = CommandResponseType.Error;
                    response.HttpCode = HttpResponseCode.BadRequest;
                    return response;
                }

                // Metadata keeps the exact content string rather than a re-serialized copy, so
                // later reads deserialize what the chat stored. RequestType stores the enum's name
                // through ToString, for example "Bar".
                var aiDashboardDetail = new AiDashboardDetail
                {
                    MessageId = aiDashboardDetailDTO.MessageId,
                    DashboardId = aiDashboardDetailDTO.DashboardId,
                    Metadata = metadata,
                    RequestType = itemMetadata.ReportRequestType.ToString(),
                    UpdatedAt = DateTime.Now,
                    CreatedAt = DateTime.Now
                };

                DashboardDetailPersister.SaveAiDashboardDetail(aiDashboardDetail);

                response.Result = aiDashboardDetail;
                return response;
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e);
                response.ResponseType = CommandResponseType.Error;
                response.HttpCode = HttpResponseCode.GeneralServerError;
                return response;
            }
        }

        public Response<AiDashboardDetailDTO> GetAiDashboardDetailById(Guid id)
        {
            var response = new Response<AiDashboardDetailDTO>();

            try
            {
                // A detail that is not found becomes an empty DTO through
                // MapToAiDashboardDetailDTO, so the caller gets a success response with default
                // fields rather than a not-found error.
                var dashboard = DashboardDetailPersister.GetAiDashboardDetailById(id);

                response.Result = MapToAiDashboardDetailDTO(dashboard);
                return response;
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e);
                response.ResponseType = CommandResponseType.Error;
                response.HttpCode = HttpResponseCode.GeneralServerError;
                return response;
            }
        }

        public async Task<Response<IAiAgentReportResult>> GetReportMessageById(Guid id)
        {
            DashboardItemMetadata dashboardItemMetadata = null;
            var response = new Response<IAiAgentReportResult>();
            try
            {
                var chatMessage = await ChatManager.GetMessageById(id);

                // Only an Error response type is passed through. A non-error response with another
                // HTTP code or no content falls through with null metadata.
                if (chatMessage.ResponseType == CommandResponseType.Error)
                {
                    response.ErrorInfo = chatMessage.ErrorInfo;
                    response.ResponseType = chatMessage.ResponseType;
                    response.HttpCode = chatMessage.HttpCode;
                    return response;
                }

                if ((chatMessage.HttpCode == HttpResponseCode.AOk) && (chatMessage.Result is not null) && (chatMessage.Result.Content is not null))
                {
                    dashboardItemMetadata = JsonSerializer.Deserialize<DashboardItemMetadata>(chatMessage.Result.Content);
                }

                // When the metadata is null, the query returns no rows, or the type has no branch
                // below, Result is null while the response still reports no error.
                response.Result = ProcessDataForDashboardItem(dashboardItemMetadata);

                return response;
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e);
                response.ResponseType = CommandResponseType.Error;
                response.HttpCode = HttpResponseCode.GeneralServerError;
                return response;
            }
        }

        public Response<bool> DeleteAiDashboardDetail(Guid id)
        {
            var response = new Response<bool>();

            try
            {
                DashboardDetailPersister.DeleteAiDashboardDetail(id);
                response.Result = true;
                return response;
            }
            catch (Exception e)
            {
                response.ErrorInfo = new ErrorInfo(e);
                response.ResponseType = CommandResponseType.Error;
                response.HttpCode = HttpResponseCode.GeneralServerError;
                response.Result = false;
                return response;
            }
        }

        /// <summary>
        /// This returns null when itemMetadata is null, when the first table is missing or empty,
        /// or for Scorecard, UnknownChart and NotAvailableChart, which have no branch here.
        /// </summary>
        private IAiAgentReportResult ProcessDataForDashboardItem(DashboardItemMetadata itemMetadata)
        {
            if (itemMetadata != null)
            {
                var baseRequest = itemMetadata.Request;
                // GetDbInfoByArtifactPath returns null unless the artifact exists and is a
                // SharedAction, and that null is handed straight to the executor.
                var queryExecutor = new ReportQueryExecutor(GetDbInfoByArtifactPath(baseRequest.ArtifactPath));
                var reportDataBuilder = new ReportDataBuilder();
                var reportDataProcessor = new ReportDataProcessor();
                GraphData graphData = null;
                ReportData reportData = null;

                var dataSet = queryExecutor.Execute(baseRequest.Query);

                // Only the first table of the result set is used, and it must contain at least one
                // row before anything is built.
                if (dataSet is null || dataSet.Tables.Count == 0 || dataSet.Tables[0].Rows.Count == 0)
                {
                    return null;
                }

                var sourceData = dataSet.Tables[0];

                if (itemMetadata.ReportRequestType == ReportRequestType.Bar)
                {
                    // Each branch casts Request to the concrete type that matches
                    // ReportRequestType. A mismatch throws InvalidCastException, which the calling
                    // public method catches. Inside GetAiDashboardById, that exception fails the
                    // whole dashboard.
                    var req = (CreateBarChartRequest)itemMetadata.Request;
                    graphData = reportDataBuilder.BuildGraphData(dataSet, req.CategoryField, req.ValueField, req.SeriesField);
                }
                else if (itemMetadata.ReportRequestType == ReportRequestType.Line)
                {
                    var req = (CreateLineChartRequest)itemMetadata.Request;
                    // Only the first Y-axis field is charted, so an empty YAxisFields throws here.
                    graphData = reportDataBuilder.BuildGraphData(dataSet, req.XAxisField, req.YAxisFields[0], req.SeriesField);
                }
                else if (itemMetadata.ReportRequestType == ReportRequestType.Pie)
                {
                    var req = (CreatePieChartRequest)itemMetadata.Request;
                    // Pie charts are built without a series field, so null is passed.
                    graphData = reportDataBuilder.BuildGraphData(dataSet, req.CategoryField, req.ValueField, null);
                }
                else if (itemMetadata.ReportRequestType == ReportRequestType.TimeSeriesChart)
                {
                    var req = (CreateTimeSeriesChartRequest)itemMetadata.Request;
                    graphData = reportDataBuilder.BuildGraphData(dataSet, req.TimeField, req.ValueField, req.SeriesField);
                }
                else if (itemMetadata.ReportRequestType == ReportRequestType.List)
                {
                    var req = (CreateListReportRequest)itemMetadata.Request;
                    // List reports are built from the whole DataSet together with the request. The
                    // summary, cross-tab and time-series branches first turn the first table into
                    // records with the processor.
                    reportData = reportDataBuilder.BuildListReportData(dataSet, req);
                }
                else if (itemMetadata.ReportRequestType == ReportRequestType.Summary)
                {
                    var req = (CreateSummaryReportRequest)itemMetadata.Request;
                    var records = reportDataProcessor.BuildSummaryRecords(sourceData, req);
                    reportData = reportDataBuilder.BuildReportData(records);
                }
                else if (itemMetadata.ReportRequestType == ReportRequestType.CrossTab)
                {
                    var req = (CreateCrossTabReportRequest)itemMetadata.Request;
                    var records = reportDataProcessor.BuildCrossTabRecords(sourceData, req);
                    reportData = reportDataBuilder.BuildReportData(records);
                }
                else if (itemMetadata.ReportRequestType == ReportRequestType.TimeSeries)
                {
                    var req = (CreateTimeseriesReportRequest)itemMetadata.Request;
                    var records = reportDataProcessor.BuildTimeseriesRecords(sourceData, req);
                    reportData = reportDataBuilder.BuildReportData(records);
                }

                // The branches are exclusive, so at most one of graphData and reportData is set.
                // MapToSpecificType returns a boxed enum, and unboxing it to GraphType works
                // because every graph branch maps to a GraphType value; for example, Bar gives
                // GraphType.Bar.
                if (graphData is not null)
                {
                    return new AiAgentGraph
                    {
                        GraphType = (GraphType)MapToSpecificType(itemMetadata.ReportRequestType),
                        Data = graphData
                    };
                }

                if (reportData is not null)
                {
                    // The same unboxing holds for ReportType, because List, Summary, CrossTab and
                    // TimeSeries map to ReportType values.
                    return new AiAgentReport
                    {
                        ReportType = (ReportType)MapToSpecificType(itemMetadata.ReportRequestType),
                        Data = reportData
                    };
                }
            }

            return null;
        }

        /// <summary>
        /// When details is null, Details keeps the DTO's default value, which is how the by-user
        /// listing skips running queries.
        /// </summary>
        private AiDashboardDTO MapToAiDashboardDTO(AiDashboard dashboard, IEnumerable<AiDashboardDetail> details = null)
        {
            var aiDashboardDTO = new AiDashboardDTO
            {
                Id = dashboard.Id,
                Name = dashboard.Name,
                CreatedAt = dashboard.CreatedAt,
                UpdatedAt = dashboard.UpdatedAt,
                UserId = dashboard.UserId
            };

            if (details != null)
            {
                // Each detail is processed, which runs its query, and null results are dropped. A
                // dashboard with three pins where one returns no rows therefore ends up with two
                // entries.
                aiDashboardDTO.Details = details.Select(GetProcessedDashboardDetail).Where(detail => detail != null).ToList();
            }

            return aiDashboardDTO;
        }

        private AiDashboardDetailDTO MapToAiDashboardDetailDTO(AiDashboardDetail detail)
        {
            // A null detail becomes an empty DTO instead of null, so GetAiDashboardDetailById
            // never sets a null Result.
            if (detail == null)
            {
                return new AiDashboardDetailDTO();
            }

            return new AiDashboardDetailDTO
            {
                Id = detail.Id,
                MessageId = detail.MessageId,
                DashboardId = detail.DashboardId,
                RequestType = detail.RequestType,
                Metadata = detail.Metadata,
                CreatedAt = detail.CreatedAt,
                UpdatedAt = detail.UpdatedAt
            };
        }

        private IAiAgentReportResult GetProcessedDashboardDetail(AiDashboardDetail detail)
        {
            // A missing or empty Metadata string yields null here. Deserializing would throw on an
            // empty string.
            if (detail == null || string.IsNullOrEmpty(detail.Metadata))
            {
                return null;
            }

            // Invalid JSON throws here and is not caught in this method, so the exception reaches
            // the public caller's catch block.
            var metadata = JsonSerializer.Deserialize<DashboardItemMetadata>(detail.Metadata);

            if (metadata == null)
            {
                return null;
            }

            return ProcessDataForDashboardItem(metadata);
        }

        /// <summary>
        /// A DatabaseInfo is resolved only for artifacts of type SharedAction, by loading the
        /// shared action and reading its item data. An unknown path or any other artifact type
        /// gives null.
        /// </summary>
        private DatabaseInfo GetDbInfoByArtifactPath(string artifactPath)
        {
            var datasource =
                (new ResourceCatalogArtifactPersister(_tenantService.GetCurrentServer()))
                .GetArtifactByArtifactPath(artifactPath);

            if (datasource is null)
            {
                return null;
            }

            if (datasource.ArtifactType == CatalogArtifactType.SharedAction)
            {
                return CatalogSharedSourceHelpers.LoadSharedAction(datasource, _tenantService.GetCurrentServer())
                    .ItemData.GetDatabaseInfo();
            }

            return null;
        }

        /// <summary>
        /// The result is object because the request types map to two different enums: list-style
        /// reports map to ReportType and chart kinds map to GraphType. An undefined value throws
        /// ArgumentOutOfRangeException, and this public method has no try/catch of its own.
        /// </summary>
        public object MapToSpecificType(ReportRequestType requestType)
        {
            return requestType switch
            {
                ReportRequestType.List => ReportType.List,
                ReportRequestType.Summary => ReportType.Summary,
                ReportRequestType.CrossTab => ReportType.CrossTab,
                ReportRequestType.TimeSeries => ReportType.TimeSeries,
                ReportRequestType.Pie => GraphType.Pie,
                ReportRequestType.Bar => GraphType.Bar,
                ReportRequestType.Line => GraphType.Line,
                ReportRequestType.TimeSeriesChart => GraphType.TimeSeriesChart,
                ReportRequestType.Scorecard => GraphType.Score,
                ReportRequestType.UnknownChart => GraphType.UnknownGraph,
                ReportRequestType.NotAvailableChart => GraphType.NotAvailable,
                _ => throw new ArgumentOutOfRangeException(nameof(requestType), $"Unhandled type: {requestType}")
            };
        }
    }
}
