using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
namespace Microsoft.Xrm.Sdk.Types
{
  [DataContract]
  [GeneratedCode("CrmSvcUtil", "9.0.0.9146")]
  public enum ActivityPointerState
  {
    [EnumMember] Open,
    [EnumMember] Completed,
    [EnumMember] Canceled,
    [EnumMember] Scheduled,
  }
}
