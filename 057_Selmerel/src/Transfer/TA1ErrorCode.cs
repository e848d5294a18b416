/*
 * Internal error codes with explicit values 1 through 27, numbered in the order they are declared.
 */
namespace Selmerel.Transfer
{
    internal enum TA1ErrorCode
    {
        /// <summary>
        /// No member is zero, so default(TA1ErrorCode) holds 0, which matches no name. Casting any
        /// integer, such as 28, succeeds without a check, and Enum.IsDefined tells whether a value
        /// is named.
        /// </summary>
        InterchangeControlMismatchBetweenIsaIea = 1,

        StandartInIsa11NotSupported = 2,

        VersionOfControlsNotSupported = 3,

        SegmentTerminatorIsInvalid = 4,

        InvalidInterchangeIdQualifierForSender = 5,

        InvalidInterchangeSenderId = 6,

        InvalidInterchangeIdQualifierForReceiver = 7,

        InvalidInterchangeReceiverId = 8,

        UnknownInterchangeReceiverId = 9,

        InvalidAuthorizationInformationQualifierValue = 10,

        InvalidAuthorizationInformationValue = 11,

        InvalidSecurityInformationQualifierValue = 12,

        InvalidSecurityInformationValue = 13,

        InvalidInterchangeDateValue = 14,

        InvalidInterchangeTimeValue = 15,

        InvalidInterchangeStandardsIdentifierValue = 16,

        InvalidInterchangeVersionIDValue = 17,

        InvalidInterchangeControlNumberValue = 18,

        InvalidAcknowledgementRequestedValue = 19,

        InvalidTestIndicatorValue = 20,

        InvalidNumberOfIncludedGroupsValue = 21,

        InvalidControlStructure = 22,

        ImproperEndOfFile = 23,

        InvalidInterchangeContent = 24,

        DuplicateInterchangeControlNumber = 25,

        InvalidDataElementSeparator = 26,

        InvalidComponentElementSeparator = 27
    }
}
