/*
 * Device registration error codes, numbered with gaps.
 */
namespace Microsoft.Crm.Services.Utility
{
  public enum DeviceRegistrationErrorCode
  {
    Unknown,
    InterfaceDisabled,
    /// <summary>
    /// Members after this one count up from here, so UnknownClientVersion is 4; 2, 5, 10 and 12
    /// have no name.
    /// </summary>
    InvalidRequestFormat = 3,
    UnknownClientVersion,
    BlankPassword = 6,
    MissingDeviceUserNameOrPassword,
    InvalidParameterSyntax,
    InvalidCharactersInCredentials,
    InternalError = 11,
    DeviceAlreadyExists = 13,
  }
}
