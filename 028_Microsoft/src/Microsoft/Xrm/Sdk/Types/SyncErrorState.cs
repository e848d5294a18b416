using System.Runtime.Serialization;

namespace Microsoft.Xrm.Sdk.Types
{
  [DataContract]
  public enum SyncErrorState
  {
    [EnumMember] Active,
    [EnumMember] Resolved,
  }
}
