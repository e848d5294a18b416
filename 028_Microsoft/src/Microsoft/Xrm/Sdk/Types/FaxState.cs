using System.Runtime.Serialization;

namespace Microsoft.Xrm.Sdk.Types
{
  [DataContract]
  public enum FaxState
  {
    [EnumMember] Open,
    [EnumMember] Completed,
    [EnumMember] Canceled,
  }
}
