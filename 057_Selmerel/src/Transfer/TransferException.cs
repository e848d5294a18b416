/*
 * Defines the exceptions raised during transfers. Most derive from TransferException, which adds
 * an optional Action text to a base built over CPException. FlowServiceException adds an HTTP
 * error code that defaults to GeneralServerError. The record exceptions carry the failing record
 * and take their message from that record's messages. VerificationException keeps lists of errors
 * and warnings and builds its Message from them, while ReconciliationException derives straight
 * from Exception and keeps its details in MessageInfo.
 */
using Selmerel.Core;
using Selmerel.Oql;
using System.Runtime.Serialization;

namespace Selmerel.Transfer;

[Serializable]
public class TransferExceptionBase : CPException
{
    public TransferExceptionBase(string errorMessage) : base(errorMessage) { }
    public TransferExceptionBase(string message, Exception except) : base(message, except) { }
    public TransferExceptionBase(ErrorInfo errorInfo) : base(errorInfo) { }
    /// <summary>
    /// Restores the exception from SerializationInfo during deserialization; the subclasses chain
    /// to it.
    /// </summary>
    protected TransferExceptionBase(SerializationInfo info, StreamingContext context) : base(info, context) { }
}

[Serializable]
public class TransferException : TransferExceptionBase
{
    public TransferException(string errorMessage, string action = null) : base(errorMessage)
    {
        Action = action;
    }

    /// <summary>
    /// The message is read from except before the base call runs, so except must not be null.
    /// </summary>
    public TransferException(Exception except, string action = null) : base(except.Message, except)
    {
        Action = action;
    }

    public TransferException(string message, Exception except, string action = null) : base(message, except)
    {
        Action = action;
    }

    public TransferException(ErrorInfo errorInfo) : base(errorInfo) { }

    protected TransferException(SerializationInfo info, StreamingContext context)
        : base(info, context) { }
    
    /// <summary>
    /// Stays null unless a constructor received an action; the ErrorInfo constructor never sets it.
    /// </summary>
    public string Action { get; set; }
}

[Serializable]
public class FlowServiceException : TransferException
{
    /// <summary>
    /// The null argument binds to the (message, action) constructor, because that one needs no
    /// default arguments, so this exception has no inner exception.
    /// </summary>
    public FlowServiceException(string errorMessage, HttpErrorCode errorCode = HttpErrorCode.GeneralServerError) : base(errorMessage, null)
    {
        HttpErrorCode = errorCode;
    }

    public FlowServiceException(Exception except, HttpErrorCode errorCode = HttpErrorCode.GeneralServerError) : base(except, null)
    {
        HttpErrorCode = errorCode;
    }

    public FlowServiceException(string message, Exception except, HttpErrorCode errorCode = HttpErrorCode.GeneralServerError) : base(message, except, null)
    {
        HttpErrorCode = errorCode;
    }

    public FlowServiceException(ErrorInfo errorInfo, HttpErrorCode errorCode = HttpErrorCode.GeneralServerError) : base(errorInfo)
    {
        HttpErrorCode = errorCode;
    }

    protected FlowServiceException(SerializationInfo info, StreamingContext context) : base(info, context) { }
    public HttpErrorCode HttpErrorCode { get; set; }
}

[Serializable]
class TransferRecordException : TransferExceptionBase
{
    /// <summary>
    /// TopObject is cast with as, so RecordObject is null when the top object is not a
    /// RecordObject.
    /// </summary>
    public TransferRecordException(RecordObject record) : base(record.Messages.GetErrorMessage())
    {
        RecordObject = record.TopObject as RecordObject;
    }

    public TransferRecordException(RecordObject record, Exception except) : base(record.Messages.GetErrorMessage(), except)
    {
        RecordObject = record.TopObject as RecordObject;
    }
    /// <summary>
    /// The protected setter lets the one-argument reader and writer constructors store the record
    /// itself instead of its top object.
    /// </summary>
    public RecordObject RecordObject { get; protected set; }
}

[Serializable]
public class FlowDocumentNotLoadableException : TransferException
{
    public FlowDocumentNotLoadableException(string filePath)
        : base(GetMessage(filePath))
    {
    }

    public FlowDocumentNotLoadableException(string filePath, Exception innerException)
        : base(GetMessage(filePath), innerException)
    {
    }

    private static string GetMessage(string filePath)
    {
        // Fills the localized template with the file path as its only argument.
        return string.Format(Localization.Localizable.Messages.DocumentP0DoesNotRepresentAFlowDocument.Text, filePath);
    }
}

[Serializable]
class FieldLevelException : TransferExceptionBase
{
    /// <summary>
    /// Derives from TransferExceptionBase, so unlike most exceptions here it has no Action.
    /// </summary>
    public FieldLevelException(string errorMessage) : base(errorMessage) {}
    public FieldLevelException(string message, Exception except) : base(message, except) {}
}

[Serializable]
public class LayoutBuilderException : TransferException
{
    public LayoutBuilderException(string message) : base(message)
    {
    }

    public LayoutBuilderException(string message, Exception except) : base(message, except) { }
}

[Serializable]
public class LogException : TransferException
{
    public LogException(string message) : base (message)
    {
    }

    public LogException(string message, Exception except) : base (message, except)
    {
    }
}

[Serializable]
class MapperException : TransferException
{
    public MapperException(string errorMessage) : base(errorMessage) { }
    public MapperException(string message, Exception except) : base(message, except) { }
    /// <summary>
    /// Takes its message from the inner exception.
    /// </summary>
    public MapperException(Exception except) : base(except.Message, except) { }
}

[Serializable]
class MapperRecordException : TransferRecordException
{
    public MapperRecordException(RecordObject record) : base(record) { }
    public MapperRecordException(RecordObject record, Exception exception) : base(record, exception) { }
}

[Serializable]
class ReaderRecordException : TransferRecordException
{
    /// <summary>
    /// Unlike the two-argument form, this replaces the top object with the given record.
    /// </summary>
    public ReaderRecordException(RecordObject record) : base(record) { RecordObject = record; }
    public ReaderRecordException(RecordObject record, Exception exception) : base(record, exception) {}
}

[Serializable]
class ReaderException : TransferException
{
    public ReaderException(string message, Exception exception) : base(message, exception) { }
    public ReaderException(string message) : base(message) { }
}

[Serializable]
class ReconciliationException : Exception
{
    public LogMessageInfo MessageInfo;
    /// <summary>
    /// Nothing is passed to the Exception base, so Message is the default text and the details sit
    /// in MessageInfo.
    /// </summary>
    public ReconciliationException(LogMessageInfo errorInfo)
    {
        MessageInfo = errorInfo;
    }
}

[Serializable]
class SettingLoadException : TransferException
{
    public SettingLoadException(string errorMessage) : base(errorMessage) { }
    public SettingLoadException(string message, Exception except) : base(message, except) { }
}

[Serializable]
class DeleteException : TransferException
{
    public DeleteException(string errorMessage) : base(errorMessage) { }
    public DeleteException(string errorMessage, Exception except) : base(errorMessage, except) { }
}

[Serializable]
public class DuplicateObjectException : TransferException
{
    public DuplicateObjectException(string errorMessage) : base(errorMessage) { }
    public DuplicateObjectException(string errorMessage, Exception except) : base(errorMessage, except) { }
}

[Serializable]
class EmptyNameException : TransferException
{
    public EmptyNameException(string errorMessage) : base(errorMessage) { }
    public EmptyNameException(string errorMessage, Exception except) : base(errorMessage, except) { }
}

[Serializable]
class InvalidNameException : TransferException
{
    public InvalidNameException(string errorMessage) : base(errorMessage) { }
    public InvalidNameException(string errorMessage, Exception except) : base(errorMessage, except) { }
}

[Serializable]
class InvalidDataTypeException : TransferException
{
    public InvalidDataTypeException(string errorMessage) : base(errorMessage) { }
    public InvalidDataTypeException(string errorMessage, Exception inner) : base(errorMessage, inner) { }
}

/// <summary>
/// Collects verification errors and warnings, and its message comes from the first of them.
/// </summary>
public class VerificationException : TransferException
{
    /// <summary>
    /// Both lists are empty by default; the list-taking constructor replaces them.
    /// </summary>
    public VerificationMessageList Errors { get; } = new VerificationMessageList();
    public VerificationMessageList Warnings { get; } = new VerificationMessageList();

    public VerificationException(string message) : base(message) { }

    public VerificationException(IEnumerable<VerificationMessage> errors, IEnumerable<VerificationMessage> warnings = null, string baseErrorMessage = "") : base(baseErrorMessage)
    {
        Errors = new VerificationMessageList(errors);

        // A null warnings argument yields an empty list; given warnings are wrapped with an extra
        // false argument.
        if (warnings == null)
            Warnings = new VerificationMessageList();
        else
            Warnings = new VerificationMessageList(warnings, false);
    }

    /// <summary>
    /// Prefers the first error's message, then the first warning's, then the base message. For
    /// example, no errors and one warning "Disk full" give "Disk full".
    /// </summary>
    public override string Message => Errors?.FirstOrDefault()?.Message ?? Warnings?.FirstOrDefault()?.Message ?? base.Message;
}

[Serializable]
class SettingVerificationException : VerificationException
{
    public SettingVerificationException(string errorMessage) : base(errorMessage) { }
    public SettingVerificationException(TransferSetting setting, VerificationMessageList errors,
       VerificationMessageList warnings) : base(errors, warnings, "")
    {
        Setting = setting;
    }
    public TransferSetting Setting { get; }

    public override string Message
    {
        get
        {
            // With neither errors nor warnings, the VerificationException rule applies and ends at
            // the base message.
            if (Errors.Count == 0 && Warnings.Count == 0)
                return base.Message;

            var messageToDisplay = string.Empty;
            // Each error becomes its own line, labelled with the localized error word and followed
            // by a newline.
            foreach (var validationError in Errors)
            {
                messageToDisplay += $"{GetErrorText(Localization.Localizable.Strings.Error, validationError)}\n";
            }

            return messageToDisplay;
        }
    }

    /// <summary>
    /// Without a FullPath only the message is shown; otherwise the localized template receives the
    /// label, context type, path and message.
    /// </summary>
    private string GetErrorText(string errorOrWarningFlag, VerificationMessage err) => string.IsNullOrEmpty(err.FullPath)
        ? err.Message
        : string.Format(Localization.Localizable.Messages.P0InValidatingP1P2_P3.Text, errorOrWarningFlag,
            err.ContextType, err.FullPath, err.Message);
}

[Serializable]
class ValidationRuleException : TransferException
{
    private ValidationRule _rule;

    public ValidationRuleException(string errorMessage) : base(errorMessage) { }
    public ValidationRuleException(string message, Exception except) : base(message, except) { }
    public ValidationRuleException(Exception except) : base(except.Message, except) { }

    /// <summary>
    /// As in FlowServiceException, null binds to the action parameter. These constructors also keep
    /// the rule, which Rule exposes and which stays null otherwise.
    /// </summary>
    public ValidationRuleException(string errorMessage, ValidationRule rule) : base(errorMessage, null)
    {
        _rule = rule;
    }

    public ValidationRuleException(string message, Exception except, ValidationRule rule) : base(message, except, null)
    {
        _rule = rule;
    }

    public ValidationRuleException(Exception except, ValidationRule rule) : base(except.Message, except, null)
    {
        _rule = rule;
    }

    public ValidationRule Rule
    {
        get
        {
            return _rule;
        }
        set
        {
            _rule = value;
        }
    }
}

[Serializable]
class WriterRecordException : TransferRecordException
{
    /// <summary>
    /// The one-argument form stores the record itself rather than its top object.
    /// </summary>
    public WriterRecordException(RecordObject record) : base(record) { RecordObject = record; }
    public WriterRecordException(RecordObject record, Exception exception) : base(record, exception) {}
}

[Serializable]
class WriterCommandRecordException : WriterRecordException
{
    /// <summary>
    /// Like its base, the one-argument form keeps the record itself.
    /// </summary>
    public WriterCommandRecordException(RecordObject record) : base(record) { RecordObject = record; }
    public WriterCommandRecordException(RecordObject record, Exception exception) : base(record, exception) {}
}

[Serializable]
class WriterException : TransferException
{
    /// <summary>
    /// A writer failure with no record attached; record-level failures use WriterRecordException.
    /// </summary>
    public WriterException(string message) : base(message) { }
    public WriterException(string message, Exception e) : base(message, e) { }
}
