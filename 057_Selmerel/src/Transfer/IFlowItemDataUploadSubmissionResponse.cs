/*
 * Response-upload settings: the file path plus flags marking it as a technical or functional
 * acknowledgement.
 */
namespace Selmerel.Transfer;

public interface IFlowItemDataUploadSubmissionResponse : IFlowItemDataSubmissionBase
{
    #region Properties

    /// <summary>
    /// Here FilePath is a plain string property, not the FilePath type used by other flow item
    /// contracts.
    /// </summary>
    string FilePath                  { get; set; }
    bool   IsTechnicalAcknowledgement { get; set; }
    bool   IsFunctionalAcknowledgement { get; set; }

    #endregion
}
