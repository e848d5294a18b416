/*
 * Submission update settings: an integer status and an error message, on top of the submission id
 * and portal connection.
 */
namespace Selmerel.Transfer;

public interface IFlowItemDataUpdateSubmission : IFlowItemDataSubmissionBase
{
    #region Properties

    int    Status       { get; set; }
    string ErrorMessage { get; set; }

    #endregion
}
