using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum service_initialstatuscode
{
  [EnumMember] Requested = 1,
  [EnumMember] Tentative = 2,
  [EnumMember] Pending = 3,
  [EnumMember] Reserved = 4,
  [EnumMember] InProgress = 6,
  [EnumMember] Arrived = 7,
  [EnumMember] Completed = 8,
  [EnumMember] Canceled = 9,
  [EnumMember] NoShow = 10,
}
