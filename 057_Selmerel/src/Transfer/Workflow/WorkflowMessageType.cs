/*
 * Message kinds exchanged within a workflow, plus the kinds of data model action. Unknown is the
 * zero value, so an unset message type reads as Unknown.
 */
using System.ComponentModel.DataAnnotations;
using Selmerel.Core.Files;

namespace Selmerel.Transfer.Workflow
{
    public enum WorkflowMessageType
    {
        Unknown,
        StartTask,
        TaskCompleted,
        UserAborted,
        UpdateMonitoringInfo,
        TerminateTask,
        OrchestratorCompleted,
        UnhandledException,
        Completed,
        WorkflowTerminating,
    }

    public enum DataModelAction
    {
        ReverseEngineer,
        UnionOfDataModels,
        DataModelConsolidation,
        SynchronizationDis,
    }
}
