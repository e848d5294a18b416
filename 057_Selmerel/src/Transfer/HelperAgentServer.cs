/*
 * Plain shapes made only of string properties, for flow links, flow start and end paths, and
 * requests that name, create, rename or set the role, state or parameter of an action. Every
 * property starts as string.Empty, so a new instance holds no null strings until a caller assigns
 * one.
 */
namespace Selmerel.Transfer
{
    public class FlowLink
    {
        public string SourceActionName { get; set; } = string.Empty;

        public string TargetActionName { get; set; } = string.Empty;

        public string LinkType { get; set; } = string.Empty;
    }

    public class FlowMap
    {
        public string StartPath { get; set; } = string.Empty;

        public string EndPath { get; set; } = string.Empty;
    }

    public class ActionStateRequest
    {
        public string ActionName { get; set; } = string.Empty;

        /// <summary>
        /// The state is kept as an opaque string; nothing here checks or parses its format.
        /// </summary>
        public string SerializedState { get; set; } = string.Empty;
    }

    public class CreateActionRequest
    {
        public string ActionName { get; set; } = string.Empty;

        public string ActionTemplateName { get; set; } = string.Empty;
    }

    public class ActionRoleRequest
    {
        public string ActionName { get; set; } = string.Empty;

        public string ActionRole { get; set; } = string.Empty;
    }

    public class ActionRenameRequest
    {
        public string CurrentActionName { get; set; } = string.Empty;

        public string NewActionName { get; set; } = string.Empty;
    }

    public class ActionParameterValue
    {
        public string ParameterName { get; set; } = string.Empty;

        public string Value { get; set; } = string.Empty;
    }
}
