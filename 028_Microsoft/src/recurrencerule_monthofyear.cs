using System.CodeDom.Compiler;
using System.Runtime.Serialization;

#nullable enable
[DataContract]
[GeneratedCode("CrmSvcUtil", "5.0.9688.1533")]
public enum recurrencerule_monthofyear
{
  [EnumMember] InvalidMonthOfYear = 0,
  [EnumMember] January = 1,
  [EnumMember] February = 2,
  [EnumMember] March = 3,
  [EnumMember] April = 4,
  [EnumMember] May = 5,
  [EnumMember] June = 6,
  [EnumMember] July = 7,
  [EnumMember] August = 8,
  [EnumMember] September = 9,
  [EnumMember] October = 10,
  [EnumMember] November = 11,
  [EnumMember] December = 12,
}
