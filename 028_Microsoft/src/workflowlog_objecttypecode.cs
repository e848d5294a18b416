using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum workflowlog_objecttypecode
{
  [EnumMember] SystemJob = 4700,
  [EnumMember] WorkflowSession = 4710,
}
