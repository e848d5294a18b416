using System.Runtime.Serialization;

namespace Microsoft.Xrm.Sdk.Types
{
  [DataContract]
  public enum ServiceAppointmentState
  {
    [EnumMember] Open,
    [EnumMember] Closed,
    [EnumMember] Canceled,
    [EnumMember] Scheduled,
  }
}
