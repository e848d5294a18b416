namespace Selmerel.Edi;

/// <summary>
/// The errors of one segment of a transaction set, written as AK3/IK3 followed by the AK4/IK4
/// of its elements.
/// </summary>
[Serializable]
public class EdiSegmentError
{
    public string Path { get; set; }

    public string SegmentIdCode { get; set; }

    public string SegmentText { get; set; }

    public string LoopIdentifierCode { get; set; }

    public string Repository { get; set; }

    /// <summary>
    /// Zero-based; the acknowledgement writes it one-based.
    /// </summary>
    public int PositionInTransaction { get; set; }

    public int PositionInFile { get; set; }

    public int MinAllowed { get; set; }

    public int MaxAllowed { get; set; }

    public int ActualCount { get; set; }

    public List<EdiSegmentSyntaxErrorDetail> SegmentErrorCodes { get; set; } = new();

    public List<EdiElementError> ElementErrors { get; set; } = new();

    public void AddSegmentError(EdiSegmentSyntaxErrorCode errorCode)
    {
        SegmentErrorCodes.Add(new EdiSegmentSyntaxErrorDetail(errorCode));
    }

    /// <summary>
    /// Empty errors are dropped. An error of another kind than EdiElementError is kept as an
    /// element error holding the same values.
    /// </summary>
    public void AddElementError(EdiElementErrorBase error)
    {
        if (error == null || error.IsErrorEmpty())
        {
            return;
        }

        if (error is EdiElementError elementError)
        {
            ElementErrors.Add(elementError);
            return;
        }

        ElementErrors.Add(new EdiElementError
        {
            ErrorCode = error.ErrorCode,
            CopyOfBadDataElement = error.CopyOfBadDataElement,
            ElementName = error.ElementName,
            Description = error.Description,
            DictDataElementRefNum = error.DictDataElementRefNum,
            Repository = error.Repository,
            ErrorOrConditionDetail = error.ErrorOrConditionDetail,
        });
    }
}
