using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum transactioncurrency_statuscode
{
  [EnumMember] Active = 1,
  [EnumMember] Inactive = 2,
}
