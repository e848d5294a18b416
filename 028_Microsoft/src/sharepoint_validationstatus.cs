using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum sharepoint_validationstatus
{
  [EnumMember] NotValidated = 1,
  [EnumMember] InProgress = 2,
  [EnumMember] Invalid = 3,
  [EnumMember] Valid = 4,
  [EnumMember] Couldnotvalidate = 5,
}
