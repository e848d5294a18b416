using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum workflow_statuscode
{
    [EnumMember] Draft = 1,
    [EnumMember] Activated,
}
