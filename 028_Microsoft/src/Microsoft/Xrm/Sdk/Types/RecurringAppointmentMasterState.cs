using System.Runtime.Serialization;

namespace Microsoft.Xrm.Sdk.Types
{
  [DataContract]
  public enum RecurringAppointmentMasterState
  {
    [EnumMember] Open,
    [EnumMember] Completed,
    [EnumMember] Canceled,
    [EnumMember] Scheduled,
  }
}
