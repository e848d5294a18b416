using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum recurringappointmentmaster_statuscode
{
  [EnumMember] Free = 1,
  [EnumMember] Tentative = 2,
  [EnumMember] Completed = 3,
  [EnumMember] Canceled = 4,
  [EnumMember] Busy = 5,
  [EnumMember] OutofOffice = 6,
}
