using System.Runtime.Serialization;

namespace Microsoft.Xrm.Sdk.Types
{
  [DataContract]
  public enum EmailState
  {
    [EnumMember] Open,
    [EnumMember] Completed,
    [EnumMember] Canceled,
  }
}
