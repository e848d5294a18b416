using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum quote_statuscode
{
  [EnumMember] InProgress = 2,
  [EnumMember] Open = 3,
  [EnumMember] Won = 4,
  [EnumMember] Lost = 5,
  [EnumMember] Canceled = 6,
  [EnumMember] Revised = 7,
  [EnumMember] InProgress_2 = 1,
}
