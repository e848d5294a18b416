using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum sdkmessageprocessingstep_statuscode
{
  [EnumMember] Enabled = 1,
  [EnumMember] Disabled = 2,
}
