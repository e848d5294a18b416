/*
 * Portal connection action that creates a submission from a file path, organization and file type
 * ids, notes, a channel and an email to respond to.
 */
namespace Selmerel.Transfer
{
	public interface IFlowItemDataCreateSubmission : IFlowItemDataPortalConnection
    {
        string FilePath { get; set; }

        long OrganizationId { get; set; }

        long FileTypeId { get; set; }

        string Notes { get; set; }

        string Channel { get; set; }

        string EmailResponseTo { get; set; }
    }
}
