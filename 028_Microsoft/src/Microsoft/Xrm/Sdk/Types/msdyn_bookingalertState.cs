using System.Runtime.Serialization;

namespace Microsoft.Xrm.Sdk.Types
{
  [DataContract]
  public enum msdyn_bookingalertState
  {
    [EnumMember] Open,
    [EnumMember] Completed,
    [EnumMember] Canceled,
    [EnumMember] Scheduled,
  }
}
