/*
 * Base for element syntax errors: the constructor copies the name, description, ID and repository
 * from a reference node and starts with code None, so the error counts as empty until SetError
 * assigns another code.
 */
using Selmerel.Core;

namespace Selmerel.Edi;

public class EdiElementErrorBase
{
    private EdiElementSyntaxErrorCode _errorCode;
    public string CopyOfBadDataElement;
    public string ElementName;
    public string Description;
    public string DictDataElementRefNum;
    public string Repository;
    public string ErrorOrConditionDetail;

    public EdiElementSyntaxErrorCode ErrorCode
    {
        get => _errorCode;
        // Every assignment also refreshes ErrorDetail from the enum value's description, so the
        // two stay in step.
        set
        {
            _errorCode = value;
            ErrorDetail = EnumProcessor.GetDescription(value);
        }
    }

    public string ErrorDetail { get; set; }

    public EdiElementErrorBase()
    {
    }

    public EdiElementErrorBase(EdiBase refNode, string value)
    {
        // Set through the property so that ErrorDetail is filled even for None.
        ErrorCode = EdiElementSyntaxErrorCode.None;
        CopyOfBadDataElement = value;
        ElementName = refNode.Name;
        Description = refNode.Description;
        DictDataElementRefNum = refNode.ID;
        Repository = refNode.Repository.ToString();
    }

    public void SetDataValue(string value)
    {
        CopyOfBadDataElement = value;
    }

    public void SetError(EdiElementSyntaxErrorCode errorCode)
    {
        ErrorCode = errorCode;
    }

    public virtual bool IsErrorEmpty() => ErrorCode == EdiElementSyntaxErrorCode.None;
}
