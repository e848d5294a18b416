using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum sharepoint_validationstatusreason
{
  [EnumMember] ThisrecordsURLhasnotbeenvalidated = 1,
  [EnumMember] ThisrecordsURLisvalid = 2,
  [EnumMember] ThisrecordsURLisnotvalid = 3,
  [EnumMember] TheURLschemesofMicrosoftDynamicsCRMandSharePointaredifferent = 4,
  [EnumMember] TheURLcouldnotbeaccessedbecauseofInternetExplorersecuritysettings = 5,
  [EnumMember] Authenticationfailure = 6,
  [EnumMember] Invalidcertificates = 7,
}
