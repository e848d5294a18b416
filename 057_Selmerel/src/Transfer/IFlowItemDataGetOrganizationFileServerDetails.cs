/*
 * Extends the portal connection settings with the values used to look up a file server detail:
 * detail and organization ids, allowed operation, server type, and the option applied when
 * multiple records match.
 */
using Selmerel.Core;
using Selmerel.Transfer.Workflow;

namespace Selmerel.Transfer;

public interface IFlowItemDataGetOrganizationFileServerDetails : IFlowItemDataPortalConnection
{
    long                             FileServerDetailId       { get; set; }
    long                             OrganizationId           { get; set; }
    ServerAllowedOperation           AllowedOperation           { get; set; }
    FileServerType ServerType          { get; set; }
    MultipleRecordsFoundOption MultipleRecordsMatchedOption { get; set; }
}
