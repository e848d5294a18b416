using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum queue_statuscode
{
  [EnumMember] Inactive = 2,
  [EnumMember] Active = 1,
}
