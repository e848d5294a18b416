/*
 * Adds a nullable submission id to the portal connection settings; the details, update and
 * response-upload contracts all derive from it.
 */
namespace Selmerel.Transfer;

public interface IFlowItemDataSubmissionBase : IFlowItemDataPortalConnection
{
    #region Properties

    int? SubmissionId { get; set; }

    #endregion
}
