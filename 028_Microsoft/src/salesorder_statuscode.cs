using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum salesorder_statuscode
{
  [EnumMember] InProgress = 3,
  [EnumMember] NoMoney = 4,
  [EnumMember] New = 1,
  [EnumMember] Pending = 2,
  [EnumMember] Complete = 100001,
  [EnumMember] Partial = 100002,
  [EnumMember] Invoiced = 100003,
}
