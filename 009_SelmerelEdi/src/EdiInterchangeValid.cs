namespace Selmerel.Edi;

/// <summary>
/// The validation state of one interchange: its control number, its functional group counts and
/// its own errors.
/// </summary>
[Serializable]
public class EdiInterchangeValid
{
    /// <summary>
    /// True for an interchange made up for groups that arrive outside any interchange header.
    /// </summary>
    public bool IsPlaceHolder { get; set; }

    public int InterchangeControlNumber { get; set; }

    public int NumberOfFunctionalGroups { get; set; }

    public int NumberOfAcceptedFunctionalGroups { get; set; }

    public int NumberOfRejectedFunctionalGroups { get; set; }

    public List<InterchangeSyntaxErrorCode> ErrorCodes { get; set; } = new();

    /// <summary>
    /// Set by SetAcknowledgement: true when the interchange has no errors of its own and no
    /// rejected group.
    /// </summary>
    public bool IsAccepted { get; set; }

    public void SetAcknowledgement(EdiReaderWriterOptions options)
    {
        IsAccepted = ErrorCodes.Count == 0 && NumberOfRejectedFunctionalGroups == 0;
    }
}
