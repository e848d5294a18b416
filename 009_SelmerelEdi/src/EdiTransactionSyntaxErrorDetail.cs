namespace Selmerel.Edi;

[Serializable]
public class EdiTransactionSyntaxErrorDetail
{
    public EdiTransactionSyntaxErrorDetail()
    {
    }

    public EdiTransactionSyntaxErrorDetail(EdiTransactionSyntaxErrorCode errorCode)
    {
        ErrorCode = errorCode;
    }

    public EdiTransactionSyntaxErrorCode ErrorCode { get; set; }
}
