using Selmerel.Transfer.Workflow;

namespace Selmerel.DataTransfer.REST;

/// <summary>
/// Allows querying certain REST API parameters and settings
/// </summary>
public interface IValidateAS2
{
    /// <summary>
    /// Read-only array of fields to validate for the AS2 settings.
    /// </summary>
    FieldValidationInfo[] FieldsToValidate { get; }
}
