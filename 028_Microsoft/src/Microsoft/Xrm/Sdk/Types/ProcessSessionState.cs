using System.Runtime.Serialization;

namespace Microsoft.Xrm.Sdk.Types
{
  [DataContract]
  public enum ProcessSessionState
  {
    [EnumMember] Incomplete,
    [EnumMember] Complete,
  }
}
