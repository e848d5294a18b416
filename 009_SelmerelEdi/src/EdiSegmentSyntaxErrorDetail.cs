namespace Selmerel.Edi;

[Serializable]
public class EdiSegmentSyntaxErrorDetail
{
    public EdiSegmentSyntaxErrorDetail()
    {
    }

    public EdiSegmentSyntaxErrorDetail(EdiSegmentSyntaxErrorCode errorCode)
    {
        ErrorCode = errorCode;
    }

    public EdiSegmentSyntaxErrorCode ErrorCode { get; set; }
}
