/*
 * Persistence and transfer shapes for AI dashboards. An AiDashboard row holds one named dashboard
 * owned by a UserId. AiDashboardDetail rows point to their dashboard through DashboardId and to a
 * chat message through MessageId. The two filter classes are bound to the same table names and
 * select rows by equality on their members. The DTO classes carry the same data to and from
 * callers, and AiDashboardDTO holds report results where the stored model has detail rows.
 */
using Selmerel.Core;
using System;
using System.Collections.Generic;
using System.ComponentModel.DataAnnotations.Schema;

namespace Selmerel.DataContracts.Chat
{

    [Serializable]
    [PersistableTable(TableName ="AiDashboard")]

    public class AiDashboard
    {
        /// <summary>
        /// There is no initializer here, so a new dashboard keeps Guid.Empty until the caller
        /// assigns an Id, unlike AiDashboardDetail.Id.
        /// </summary>
        [Core.PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.Guid)]
        public Guid Id { get; set; }

        [Core.PersistableColumn]
        public string UserId { get; set; }

        [Core.PersistableColumn]
        public string Name { get; set; }

        [Core.PersistableColumn]
        public DateTime CreatedAt { get; set; }

        [Core.PersistableColumn]
        public DateTime UpdatedAt { get; set; }
    }

    [Serializable]
    [PersistableTable(TableName = "AiDashboardDetail")]
    public class AiDashboardDetail
    {
        /// <summary>
        /// Links the detail to its parent dashboard. The ForeignKey attribute names the AiDashboard
        /// entity.
        /// </summary>
        [Core.PersistableColumn()]
        [ForeignKey("AiDashboard")]
        public Guid DashboardId { get; set; }

        [Core.PersistableColumn]
        public Guid MessageId { get; set; }

        [Core.PersistableColumn]
        public string RequestType { get; set; }

        [Core.PersistableColumn]
        public string Metadata { get; set; }

        [Core.PersistableColumn]
        public DateTime CreatedAt { get; set; }

        [Core.PersistableColumn]
        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Each new detail gets a fresh Guid when it is constructed, so inserts need no explicit
        /// Id. A caller or a deserializer can still overwrite it.
        /// </summary>
        [Core.PersistableColumn(ColumnFlags = PersistableColumnFlags.PrimaryKey | PersistableColumnFlags.Guid)]
        public Guid Id { get; set; } = Guid.NewGuid();
    }

    [PersistableTable(TableName = "AiDashboard")]
    public class AiDashboardFilter : PersistableFilterBase
    {
        /// <summary>
        /// Guid is a value type, so an unset filter Id here is Guid.Empty, not null.
        /// </summary>
        [Core.PersistableColumn(ColumnFlags = PersistableColumnFlags.Guid)]
        [Core.PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public Guid Id { get; set; }

        [Core.PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public string UserId { get; set; }
    }

    [PersistableTable(TableName = "AiDashboardDetail")]
    public class AiDashboardDetailFilter : PersistableFilterBase
    {
        [Core.PersistableColumn(ColumnFlags = PersistableColumnFlags.Guid)]
        [Core.PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public Guid Id { get; set; }

        [Core.PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public Guid DashboardId { get; set; }

        [Core.PersistableFilterColumn(Operator = FilterOperator.Equal)]
        public Guid MessageId { get; set; }
    }

    public class CreateAiDashboardDTO
    {
        /// <summary>
        /// Carries only Id and Name. UserId and the timestamps of the stored row are not part of
        /// the create request.
        /// </summary>
        public Guid Id { get; set; }

        public string Name { get; set; }
    }

    public class CreateAiDashboardDetailDTO
    {
        public Guid MessageId { get; set; }

        public Guid DashboardId { get; set; }
    }

    public class AiDashboardDTO
    {
        public Guid Id { get; set; }

        public string UserId { get; set; }

        public string Name { get; set; }

        public DateTime CreatedAt { get; set; }

        public DateTime UpdatedAt { get; set; }

        /// <summary>
        /// Starts as an empty list, so a dashboard with no details serializes as [] rather than
        /// null.
        /// </summary>
        public List<IAiAgentReportResult> Details { get; set; } = new List<IAiAgentReportResult>();
    }

    public class AiDashboardDetailDTO
    {
        public Guid Id { get; set; }

        public Guid DashboardId { get; set; }

        public Guid MessageId { get; set; }

        public string RequestType { get; set; }

        public string Metadata { get; set; }

        public DateTime CreatedAt { get; set; }

        public DateTime UpdatedAt { get; set; }
    }
}
