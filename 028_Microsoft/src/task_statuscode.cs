using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum task_statuscode
{
  [EnumMember] NotStarted = 2,
  [EnumMember] InProgress = 3,
  [EnumMember] Waitingonsomeoneelse = 4,
  [EnumMember] Completed = 5,
  [EnumMember] Canceled = 6,
  [EnumMember] Deferred = 7,
}
